/*
 * Shows an AI behaviour tree as a zoomable, pannable canvas of pooled node viewers, and edits it.
 * LoadAIAsync records where the user came from in a navigation history and decides whether the
 * tree must be rebuilt. It then either finishes at once or runs a time-sliced coroutine that
 * spawns and refreshes one viewer per node, showing a loading panel when the work spans frames.
 * Selection, node creation and removal, and link drops all change the shared viewer list and id
 * map, which must stay in step with the model's NodeList. The virtual permission hooks let
 * subclasses restrict what the user may do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARVINOR;
using UnityEngine;
using ColorPalette;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AIViewer : ActivatableBehaviour, IPointerClickHandler, IDropHandler
{
    /// <summary>
    /// Shared history list used whenever a load neither follows a link nor goes back; LoadAIAsync
    /// clears it in that case.
    /// </summary>
    protected List<IAIReference> defaultNavigation = new List<IAIReference>();

    protected List<NodeViewer> selectedNodeViewers = new List<NodeViewer>();
    protected List<NodeViewer> nodeViewers = new List<NodeViewer>();
    /// <summary>
    /// Mirrors nodeViewers, keyed by node id, so lookups by id avoid a scan; CreateNodeViewer,
    /// RemoveNodeViewer and ClearNodeViewers keep the two collections in step.
    /// </summary>
    protected Dictionary<int, NodeViewer> nodeViewerById = new Dictionary<int, NodeViewer>();

    /// <summary>
    /// Holds the list object itself, not a copy, so a custom list passed to LoadAIAsync is changed
    /// in place by Add, RemoveLast and Clear. Entries come in pairs of source AI and linked node.
    /// </summary>
    protected List<IAIReference> navigationHistory;
    protected Coroutine loadCoroutine;
    /// <summary>
    /// Version of CurrentAI at its last load; a different Version on the same AI object forces a
    /// rebuild.
    /// </summary>
    protected int currentAIId;
    protected Bot statusEvaluator;
    protected bool showLoadingPanel;
    protected Action onLoadCompleted;
    protected Color evaluatedCountDefaultColor;
    protected bool maxSizeErrorShown;
    /// <summary>
    /// Reused buffer filled by CollectNodesReferencingId before a node is added or removed.
    /// </summary>
    protected List<AINode> affectedNodes;

    private Action stateChanged;
    private bool readOnly;
    private AiBehaviorTree currentAI;
    private bool isLoadingPanelOpen;
    /// <summary>
    /// Viewport rect seen on the last refit; Update compares against it to detect resizes.
    /// </summary>
    private Rect lastRect;

    public void OnZoomInButtonClick()
    {
        // Zooming in multiplies by zoomSpeed and zooming out by its inverse, so one click of each
        // returns to the same scale.
        ApplyZoomFactor(zoomSpeed);
    }

    [SerializeField]
    protected Canvas canvas;

    [SerializeField]
    protected float scaleFactor = 1, zoomSpeed;
    [SerializeField]
    protected GameObject nodeViewerPfb;
    [SerializeField]
    protected RectTransform scaler;
    [SerializeField]
    protected RectTransform nodesContainer;

    [SerializeField]
    protected Vector2 aiSizeOffset;
    [SerializeField]
    protected Vector2 aiViewerMargin;

    [SerializeField]
    protected float maxZoomFactor;
    [SerializeField]
    protected bool maintainFitToViewport;

    [SerializeField]
    protected Vector3 emptyAIPositionOffset;

    [SerializeField]
    protected Image aiTickProgressBar;
    [SerializeField]
    protected TextLabel evaluatedNodeCountLabel;
    [SerializeField]
    protected Color evaluatedNodeCountLabelKOColor = Color.red;

    [SerializeField]
    protected Vector3 newNodePositionOffset;

    [SerializeField]
    protected LoadingPanel loadingPanel;

    public event Action StateChanged
    {
        add
        {
            // Retry loop: combine the handler into the current delegate, and swap it in only if no
            // other thread replaced stateChanged meanwhile; otherwise read again and retry.
            Action action = stateChanged;
            Action previousHandlers;
            do
            {
                previousHandlers = action;
                action = System.Threading.Interlocked.CompareExchange(ref stateChanged, (Action) Delegate.Combine(previousHandlers, value), action);
            } while ((object) action != previousHandlers);
        }
        remove
        {
            Action action = stateChanged;
            Action previousHandlers;
            do
            {
                previousHandlers = action;
                // Same compare-and-swap loop as add, but removing the handler.
                action = System.Threading.Interlocked.CompareExchange(ref stateChanged, (Action) Delegate.Remove(previousHandlers, value), action);
            } while ((object) action != previousHandlers);
        }
    }

    public bool IsReadOnly
    {
        get { return readOnly; }
        protected set { readOnly = value; }
    }

    public AiBehaviorTree CurrentAI
    {
        get { return currentAI; }
        protected set { currentAI = value; }
    }

    public Vector2I SnapOffset
    {
        get { return snapOffset; }
    }

    public List<NodeViewer> SelectedNodeViewers
    {
        get { return selectedNodeViewers; }
    }

    public List<NodeViewer> NodeViewers
    {
        get { return nodeViewers; }
    }

    public RectTransform ScalerRect
    {
        get { return scaler; }
    }

    [SerializeField]
    protected ActionButton backToParentAIButton;

    protected override void Awake()
    {
        base.Awake();
        if (loadingPanel == null)
            loadingPanel = LoadingPanel.GetInstance();
        if (evaluatedNodeCountLabel != null)
            evaluatedCountDefaultColor = evaluatedNodeCountLabel.GetColor();
    }

    public void OnScaleChanged()
    {
        for (int i = 0; i < NodeViewers.Count; i++)
        {
            NodeViewer nv = NodeViewers[i];
            // Each viewer draws its link lines to suit the new scaler scale.
            nv.UpdateLineScale();
        }
    }

    public virtual void OnBackToParentAIButtonClick()
    {
        // Where going back is not allowed, a back click only clears the selection.
        if (!IsBackNavigationAllowed())
        {
            ClearSelectionIfEditable();
            return;
        }

        if (navigationHistory.Count < 2)
            return;
        // The last two entries are the pair pushed by the latest link, and the first of them is
        // the AI to return to. For example, history [A, n1] gives index 0, so A loads and popping
        // removes both entries, leaving the history empty.
        int previousIndex = navigationHistory.Count - 2;
        AiBehaviorTree previousAI = navigationHistory[previousIndex] as AiBehaviorTree;
        LoadAIAsync(previousAI, IsReadOnly, true, popFromStack : true);
    }

    public void LoadAIAsync(
        AiBehaviorTree ai,
        bool readOnly = false,
        bool fitToViewport = true,
        // Optional linking data
        AiBehaviorTree linkFromAI = null,
        AINode linkToNode = null,
        // Optional back navigation
        bool popFromStack = false,
        // Optional callback
        Action onLoaded = null,
        bool showLoadingPanel = false,
        Action onLoadCancelled = null,
        bool forceReload = false,
        List<IAIReference> customNavigationHistory = null,
        bool refreshBackToParentButton = true,
        bool updateNavigationHistory = true)
    {
        // Counts the stages reached, so that a NullReferenceException is rethrown carrying the
        // stage where it happened.
        int step = 0;
        try {
            if (updateNavigationHistory)
            {
                // A custom list replaces the history outright. Otherwise the shared default list
                // is taken only for a plain load; linking and going back keep using the current
                // list.
                if (null != customNavigationHistory)
                    navigationHistory = customNavigationHistory;
                else if (null == linkToNode && false == popFromStack)
                    navigationHistory = defaultNavigation;

                if (null != linkToNode)
                {
                    // Following a link pushes a pair: the AI being left, then the node that linked
                    // to the new one.
                    navigationHistory.Add(linkFromAI);
                    navigationHistory.Add(linkToNode);
                }
                else if (popFromStack)
                {
                    CollectionUtil.RemoveLast(navigationHistory);
                    CollectionUtil.RemoveLast(navigationHistory);
                }
                else
                {
                    navigationHistory.Clear();
                }
            }
            step++; // step 1
            // A rebuild is needed when forced, when a different AI object is given, or when the
            // same object has a new Version. An unchanged AI skips straight to FinishLoadAI.
            bool reloadAI = forceReload || (CurrentAI != ai) || (currentAIId != ai.Version);

            step++; // step 2
            CurrentAI          = ai;
            currentAIId        = ai.Version;
            IsReadOnly         = readOnly;
            // Resets the once-per-load guard used by ShowAIMaxSizeError.
            maxSizeErrorShown  = false;

            step++; // step 3
            if (refreshBackToParentButton)
            {
                // More than one entry means at least one link pair is on the stack, so there is a
                // parent to go back to.
                bool hasParentAI = (null != backToParentAIButton) && (navigationHistory.Count > 1);
                if (null != backToParentAIButton)
                    backToParentAIButton.SetVisible(hasParentAI);
                if (hasParentAI)
                    TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ParentAIButtonShow, true);
            }

            step++; // step 4
            if (reloadAI)
                StartLoadCoroutine(() => FinishLoadAI(fitToViewport, onLoaded), showLoadingPanel, onLoadCancelled);
            else
                FinishLoadAI(fitToViewport, onLoaded);

            step++; // step 5
        } catch (System.NullReferenceException e) {
            throw new System.NullReferenceException(string.Format("AIViewer.LoadAIAsync > step={0}", step), e);
        }
    }

    public void StartLoadCoroutine(Action onComplete = null, bool showLoadingPanel = false, Action onLoadCompleted = null)
    {
        // Stops any load still running, which also clears its half-built viewers and fires its
        // cancel callback before the new load's state is stored.
        StopLoading();
        this.showLoadingPanel = showLoadingPanel;
        this.onLoadCompleted = onLoadCompleted;
        // The coroutine runs on the shared CoroutineRunner, not on this component, so it must be
        // stopped through the same runner.
        loadCoroutine = CoroutineRunner.GetInstance().StartCoroutine(LoadAICoroutine(onComplete));
    }

    public void StopLoading()
    {
        // FinishLoadAI sets loadCoroutine to null, so after a load completes this returns early
        // and the cancel callback is not fired.
        if (loadCoroutine == null)
            return;
        CoroutineRunner.GetInstance().StopCoroutine(loadCoroutine);
        loadCoroutine = null;
        // An interrupted load leaves a partial set of viewers, which are returned to the pool
        // here.
        ClearNodeViewers();
        HideLoadingPanel();
        if (onLoadCompleted != null)
        {
            onLoadCompleted();
            onLoadCompleted = null;
        }
    }

    public void StopLoadingAndClearAI()
    {
        StopLoading();
        // Clearing CurrentAI makes the next LoadAIAsync see a different AI and rebuild.
        CurrentAI = null;
    }

    public void ClearAIAndViewers()
    {
        ClearNodeViewers();
        CurrentAI = null;
    }

    public NodeViewer GetNodeViewerById(int nodeId, bool logError = true)
    {
        // With logError false a missing id returns null silently; callers must check for null.
        if (nodeViewerById.TryGetValue(nodeId, out NodeViewer nv))
            return nv;
        if (logError)
            Debug.LogError("Unable to get #" + nodeId + " node viewer!");
        return null;
    }

    public NodeViewer GetRootNodeViewer()
    {
        // Returns the first viewer whose node has type Active, in list order.
        for (int i = 0; i < nodeViewers.Count; i++)
        {
            NodeViewer nv = nodeViewers[i];
            if (nv.NodeDataRef.Type2 == AINode.NodeType.Active)
                return nv;
        }
        Debug.LogError("Unable to get root node viewer!");
        return null;
    }

#region CycleHandling

    protected virtual void FinishLoadAI(bool fitToViewport, Action onLoaded)
    {
        // Clearing the handle here marks the load as done, so StopLoading will no longer treat it
        // as running.
        loadCoroutine = null;
        DeselectAllNodes(true);
        if (fitToViewport)
            FitAIToViewport();

        if (null != onLoaded)
            onLoaded();
    }

    private IEnumerator LoadAICoroutine(Action onComplete)
    {
        ClearNodeViewers();
        // Deadline for the current frame: the budget is scaled by the device performance factor,
        // and work yields once real time passes it.
        float nextFrameTime = Time.realtimeSinceStartup + aiLoadingFrameDurationBudget * DeviceInfo.GetPerformanceFactor();

        // Each node costs two progress units, one for spawning its viewer and one for refreshing
        // it. For example, 60 nodes give a weight of 120, which is above 100, so the panel opens
        // at 0 straight away. Smaller trees show it only once a yield occurs.
        float totalProgressWeight = CurrentAI.NodeList.Count * 2f;
        float progressValue = 1f;
        if (totalProgressWeight > 100f)
            ShowLoadingProgress(0f);

        for (int i = 0; i < CurrentAI.NodeList.Count; i++)
        {
            AINode node = CurrentAI.NodeList[i];
            // Viewers are created without refreshing, because refreshing may depend on other
            // nodes' viewers, which are not all spawned yet.
            CreateNodeViewer(node, false, false);

            if (Time.realtimeSinceStartup >= nextFrameTime)
            {
                ShowLoadingProgress(progressValue / totalProgressWeight);
                yield return null;
                nextFrameTime = Time.realtimeSinceStartup + aiLoadingFrameDurationBudget * DeviceInfo.GetPerformanceFactor();
            }

            progressValue++;
        }

        // Second pass: all viewers now exist, so each can draw its links and state.
        for (int i = 0; i < nodeViewers.Count; i++)
        {
            NodeViewer nv = nodeViewers[i];
            nv.RefreshDisplay();

            if (Time.realtimeSinceStartup >= nextFrameTime)
            {
                ShowLoadingProgress(progressValue / totalProgressWeight);
                yield return null;
                nextFrameTime = Time.realtimeSinceStartup + aiLoadingFrameDurationBudget * DeviceInfo.GetPerformanceFactor();
            }

            progressValue++;
        }

        // Runs only when both passes finish; a cancelled coroutine never reaches this line.
        HideLoadingPanel();
        if (onComplete != null)
            onComplete();
    }

    private void HideLoadingPanel()
    {
        loadingPanel.Close();
        isLoadingPanelOpen = false;
        if (null != canvas && !canvas.enabled)
        {
            // Re-enables the canvas that ShowLoadingProgress hid while loading.
            canvas.enabled = true;
        }
    }

    private void ShowLoadingProgress(float progress)
    {
        if (!isLoadingPanelOpen)
        {
            // The panel opens once per load, and StopLoadingAndClearAI is passed as its cancel
            // action. The showLoadingPanel value is handed on to the panel's Open call.
            loadingPanel.Open("AIEditor/Loading", "LoadingAI", false, showLoadingPanel, StopLoadingAndClearAI);
            isLoadingPanelOpen = true;
        }

        loadingPanel.SetProgress(progress, 0f, null);

        // Hides the canvas so the half-built tree is not drawn behind the panel.
        if (null != canvas && canvas.enabled) canvas.enabled = false;
    }

    public void SetReadOnlyAndRefreshAll(bool editable)
    {
        // The argument means editable, so read-only is its negation; drag zones and link delete
        // icons follow the same flag.
        IsReadOnly = !editable;
        for (int i = 0; i < NodeViewers.Count; i++)
        {
            NodeViewer iter = NodeViewers[i];
            iter.SetDragZoneActive(editable);
            for (int j = 0; j < iter.Outputs.Count; j++)
            {
                NodeLinkHandle link = iter.Outputs[j];
                link.SetDeleteIconVisible(editable);
            }
        }
    }

    public void SetStatusEvaluatorAndRefresh(Bot bot)
    {
        // Must be set before GetNodeStatus is called, which reads statusEvaluator without a null
        // check.
        statusEvaluator = bot;
        for (int i = 0; i < nodeViewers.Count; i++)
        {
            NodeViewer nv = nodeViewers[i];
            nv.RefreshStatus();
        }

        if (aiTickProgressBar != null)
        {
            if (MatchController2.Instance.IsMatchOver)
            {
                TextUtil.SetFillAmount(aiTickProgressBar, 1f);
            }
            else
            {
                int nextTurn = bot.GetNextTurn();
                // The bar is full when the current turn is the bot's next turn or its plan tick.
                if (MatchController2.Instance.GetCurrentTurn() == nextTurn || MatchController2.Instance.GetCurrentTurn() == bot.PlanTick)
                {
                    TextUtil.SetFillAmount(aiTickProgressBar, 1f);
                }
                else
                {
                    long currentTime = MatchController2.Instance.GetCurrentTime();
                    long nextTurnTime = MatchController2.Instance.GetTurnTime(nextTurn);
                    long planTime = MatchController2.Instance.GetTurnTime(bot.PlanTick);
                    // Fill is the fraction of time passed between plan time and next-turn time.
                    // For example, plan 1000, next 2000 and current 1500 give 1 - 500/1000 = 0.5.
                    TextUtil.SetFillAmount(aiTickProgressBar, 1f - (float)(nextTurnTime - currentTime) / (float)(nextTurnTime - planTime));
                }
            }
        }

        if (evaluatedNodeCountLabel != null)
        {
            SharedConfigManager.SharedGameConfig config;
            string[] parameters = new string[2];
            parameters[0] = bot.EvaluatedNodeCount.ToString();
            config = SharedConfigManager.Instance.GetSharedConfig();
            parameters[1] = config.RuntimeMaxEvaluableNodeCount.ToString();
            evaluatedNodeCountLabel.SetParameters(parameters);
            // Shows the evaluated count against the configured maximum, in the KO colour when the
            // bot's budget was exceeded.
            evaluatedNodeCountLabel.SetColor(bot.BudgetExceeded ? evaluatedNodeCountLabelKOColor : evaluatedCountDefaultColor, true);
        }
    }

    public AINode.NodeVisibility GetNodeStatus(AINode node)
    {
        // Passes the navigation history so the result depends on the path of links taken to reach
        // this AI.
        return statusEvaluator.FindActionResult(navigationHistory, CurrentAI, node, 0, -1);
    }

    /// <summary>
    /// Scales and centers the AI (or the selected nodes) so that it fits the viewport.
    /// </summary>
    public void FitAIToViewport()
    {
        if (null == CurrentAI)
            return;

        // Bounding box of the nodes: x and z hold the horizontal edges, y and w the vertical ones.
        float minX = float.PositiveInfinity;
        float maxX = float.NegativeInfinity;
        float minY = float.PositiveInfinity;
        float maxY = float.NegativeInfinity;
        for (int i = 0; i < CurrentAI.NodeList.Count; i++)
        {
            AINode node = CurrentAI.NodeList[i];
            // When any viewers are selected, only their nodes count toward the box.
            if (!CollectionUtil.IsNullOrEmpty(selectedNodeViewers))
            {
                // Relate to selected viewers
                NodeViewer nv = GetNodeViewerById(node.NodeId, true);
                if (!selectedNodeViewers.Contains(nv))
                    continue;
            }

            Vector2 size = node.CalculateNodeSize();
            float x = node.Position.x - size.x / 2f;
            float z = node.Position.x + size.x / 2f;
            float y = node.Position.y - size.y / 2f;
            float w = node.Position.y + size.y / 2f;
            switch (node.Type2)
            {
                // Fixed padding per node type widens the box; empty Finished and Group nodes also
                // extend it downward by one and a half node heights.
                case AINode.NodeType.Active:
                    x -= 100f;
                    z += 100f;
                    break;
                case AINode.NodeType.Ready:
                    x -= 150f;
                    z += 150f;
                    y -= 90f;
                    break;
                case AINode.NodeType.Finished:
                case AINode.NodeType.Group:
                    if (CollectionUtil.IsNullOrEmpty(node.SubNodeIds))
                        y -= 1.5f * size.y;
                    break;
            }
            if (x < minX)
                minX = x;
            if (z > maxX)
                maxX = z;
            if (y < minY)
                minY = y;
            if (w > maxY)
                maxY = w;
        }
        float width = maxX - minX;
        float height = maxY - minY;
        float sizeX = width + aiSizeOffset.x;
        float zoomFactor =
            sizeX
            / (GetRectTransform().rect.width
               - aiViewerMargin.x);
        float zoomFactor2 =
            (height + aiSizeOffset.y) / (GetRectTransform().rect.height -
                                                  aiViewerMargin.y);
        float biggestZoomFactor = (zoomFactor > zoomFactor2 ? zoomFactor : zoomFactor2);
        // The fit ratio is the larger of width and height, each measured against the viewport less
        // its margin, and it is capped at maxZoomFactor. For example, content 800 wide in an
        // 800-wide usable area, with a height ratio of 0.5, gives zoom 1.
        float newZoomFactor = Mathf.Min(1f / biggestZoomFactor, maxZoomFactor);
        scaler.localScale = newZoomFactor * scaleFactor * Vector3.one;
        OnScaleChanged();
        // Moves the scaler by the negated scaled box centre, rounded to whole units, so the centre
        // lands on the container's origin.
        scaler.localPosition = (Vector3)(-GridMath.RoundToInt(GridMath.Multiply(new Vector3(minX + width / 2f, minY + height / 2f, 0f), scaler.localScale)));
        // A tree of a single node gets an extra fixed offset.
        if (CurrentAI.NodeList.Count == 1)
            scaler.localPosition += emptyAIPositionOffset;
    }

    private void ClearNodeViewers()
    {
        for (int i = 0; i < NodeViewers.Count; i++)
        {
            NodeViewer nv = NodeViewers[i];
            if (nv != null)
            {
                // Viewers go back to the pool rather than being destroyed; null entries are
                // skipped.
                nv.ReturnToPool();
            }
        }
        NodeViewers.Clear();
        nodeViewerById.Clear();
    }

    #endregion

    #region SingleActions

    private void OnDisable()
    {
        // Disabling the viewer cancels any running load and forgets the AI, so re-enabling it
        // requires a full reload.
        StopLoadingAndClearAI();
    }

    protected override void Update()
    {
        base.Update();
        // Only when maintainFitToViewport is set does a change in the viewer's rect size refit the
        // tree.
        if (maintainFitToViewport && GetRectTransform().rect != lastRect)
        {
            FitAIToViewport();
            lastRect = GetRectTransform().rect;
        }
    }

    private void ApplyZoomFactor(float newZoomFactor)
    {
        scaler.localScale *= newZoomFactor;
        OnScaleChanged();

        // Scaling the position by the same factor keeps the point at the container origin fixed on
        // screen.
        scaler.localPosition *= newZoomFactor;
    }

    protected Vector2I ScreenPointToSnappedGridPosition(Vector3 inputPosition)
    {
        Vector3 targetScreenPosition;
        // Projects the screen point onto the scaler's plane, passing a null camera.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(scaler, inputPosition, null, out targetScreenPosition);

        // Then make it relative to the default viewer edition camera zoom!
        targetScreenPosition -= new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        // Recentres on the screen and removes the default zoom, then undoes the scaler's offset
        // and scale to reach node coordinates. The result is ceiled to integers; grid snapping is
        // done separately by SnapToGrid.
        targetScreenPosition /= InputBlocker
            .GetInstance()
            .GetDefaultZoomFactor();

        Vector2I targetPosition = GridMath.CeilToVector2I(GridMath.Divide(targetScreenPosition - scaler.localPosition, scaler.localScale));

        return targetPosition;
    }

    protected void CreateNodeAtScreenPosition(Vector3 inputPosition, AINode parentNode = null, AINode.NodeType type = AINode.NodeType.None, bool useNewNodeOffset = false)
    {
        // Count taken before the edit, so the size error shows only when this creation takes the
        // tree from at or below EditorMaxAISize to above it.
        int nodesCountBef = CurrentAI.CountDependentNodes(null);

        Vector2I nodePos = ScreenPointToSnappedGridPosition(inputPosition);
        if (useNewNodeOffset)
        {
            nodePos = Vector2I.Add(nodePos, (Vector2)newNodePositionOffset);
        }

        nodePos = SnapToGrid(nodePos);

        AINode newNode = new AINode(type, nodePos);

        // The node is added to the AI and linked only when the editor panel reports a confirmed
        // edit, whose values are first copied into newNode.
        AIEditorPanel.Instance.Open(
            CurrentAI,
            newNode,
            editedNode => {
                newNode.CopyFrom(editedNode, true);
                AddNewNodeAndLink(newNode, parentNode);
            },
            null,
            true);
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_CreateNode, true);

        SharedConfigManager.SharedGameConfig gameConfig = SharedConfigManager.Instance.GetSharedConfig();
        if (nodesCountBef <= gameConfig.EditorMaxAISize
            && CurrentAI.CountDependentNodes(null) > gameConfig.EditorMaxAISize)
            ShowAIMaxSizeError();
    }

    public NodeViewer AddNewNodeAndLink(AINode newNode, AINode parentNode = null)
    {
        // The model is updated before the viewer is created, so the viewer starts from registered
        // node data.
        CurrentAI.AddNode(newNode, false);
        NodeViewer newNodeViewer = CreateNodeViewer(newNode, true, true);
        if (parentNode != null)
        {
            NodeViewer parentNodeViewer = GetNodeViewerById(parentNode.NodeId, true);
            // A viewer for the parent must exist; when the id is missing the lookup logs an error
            // and returns null.
            parentNodeViewer.TryConnectNode(newNodeViewer, false);
        }
        // Rebuilds links after the new connection; this does nothing while read-only.
        SaveAI();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NewNodeCreated, true);
        return newNodeViewer;
    }

    public NodeViewer AddNodeAndViewers(AINode node, Vector2I position, bool firstOption = false, bool secondOption = false, bool save = true)
    {
        // Collects the nodes that refer to the source node's id before the new node is created,
        // then refreshes their viewers afterwards.
        CurrentAI.CollectNodesReferencingId(node.NodeId, ref affectedNodes);
        AINode newNode = CurrentAI.CreateNode(node, position, firstOption, secondOption, save);
        NodeViewer newNodeViewer = CreateNodeViewer(newNode, true, true);
        for (int i = 0; i < affectedNodes.Count; i++)
        {
            AINode affectedNode = affectedNodes[i];
            NodeViewer dependentNodeViewer = GetNodeViewerById(affectedNode.NodeId, true);
            dependentNodeViewer.RefreshDisplay();
        }
        return newNodeViewer;
    }

    public void RemoveNodeWithViewer(NodeViewer nodeViewer, bool save = true)
    {
        // Referencing nodes are gathered before removal, while the reference still exists, so
        // their viewers can be redrawn after it is removed.
        CurrentAI.CollectNodesReferencingId(nodeViewer.NodeDataRef.NodeId, ref affectedNodes);
        CurrentAI.RemoveNode(nodeViewer.NodeDataRef, save);
        RemoveNodeViewer(nodeViewer);
        for (int i = 0; i < affectedNodes.Count; i++)
        {
            AINode affectedNode = affectedNodes[i];
            NodeViewer dependentNodeViewer = GetNodeViewerById(affectedNode.NodeId, true);
            dependentNodeViewer.RefreshDisplay();
        }
    }

    private void RemoveNodeViewer(NodeViewer nodeViewer)
    {
        nodeViewers.Remove(nodeViewer);
        // The viewer is removed from the list and the id map together, keeping both in step before
        // it goes back to the pool.
        nodeViewerById.Remove(nodeViewer.NodeDataRef.NodeId);
        nodeViewer.ReturnToPool();
    }

    public void SaveAI()
    {
        if (IsReadOnly)
        {
            Debug.LogWarning("AIViewer.SaveAI: READ ONLY!");
            return;
        }
        if (null == CurrentAI)
        {
            Debug.LogError("AIViewer.SaveAI: AI is null!");
            return;
        }
        // Saving here rebuilds the AI's links; read-only viewers and a missing AI are rejected
        // with a log message.
        CurrentAI.RebuildLinks(true, true);
    }

    public void OnZoomOutButtonClick()
    {
        ApplyZoomFactor(1 / zoomSpeed);
    }

    [SerializeField]
    [Header("Snapping")]
    protected Vector2I snapSize;
    public Vector2I SnapSize { get { return snapSize; } }
    [SerializeField]
    protected Vector2I snapOffset;

    public Vector2I SnapToGrid(Vector2I pos)
    {
        // Rounds each axis to the nearest multiple of snapSize, measured from snapOffset. For
        // example, snap 20, offset 5 and position 37 give (37-5)/20 = 1.6, which rounds to 2, so
        // 2*20+5 = 45.
        return Vector2I.Add(snapOffset, new Vector2I(
                   snapSize.x * SnapMath.RoundToInt((float)(pos.x - snapOffset.x) / (float)snapSize.x),
                   snapSize.y * SnapMath.RoundToInt((float)(pos.y - snapOffset.y) / (float)snapSize.y)
               ));
    }

    #endregion

    public void SelectNode(NodeViewer nodeViewer, bool deselectOthers = false)
    {
        // A viewer is never added twice; a repeat select does nothing and raises no event.
        if (SelectedNodeViewers.Contains(nodeViewer))
            return;
        if (deselectOthers)
            DeselectAllNodes(false);
        SelectedNodeViewers.Add(nodeViewer);
        if (stateChanged != null)
            stateChanged();
    }

    public void DeselectNode(NodeViewer nodeViewer)
    {
        if (!SelectedNodeViewers.Contains(nodeViewer))
            return;
        SelectedNodeViewers.Remove(nodeViewer);
        if (stateChanged != null)
            stateChanged();
    }

    public void DeselectAllNodes(bool notify = true)
    {
        while (!CollectionUtil.IsNullOrEmpty(selectedNodeViewers))
        {
            // Takes the first viewer each time; the loop ends only if Deselect takes that viewer
            // out of selectedNodeViewers.
            NodeViewer nv = selectedNodeViewers[0];
            nv.Deselect(notify);
        }
    }

    public virtual void ClearSelectionIfEditable()
    {
        if (!IsReadOnly)
            DeselectAllNodes(true);
    }

    public virtual bool HandleNodeActivation(NodeViewer nodeViewer)
    {
        if (IsReadOnly)
        {
            // While read-only, only Ready nodes can be activated, and only where back navigation
            // is allowed. For other nodes the base ClearSelectionIfEditable does nothing because
            // IsReadOnly is true. Returning true tells callers the activation was handled here.
            if (IsBackNavigationAllowed() && nodeViewer.NodeDataRef.Type2 == AINode.NodeType.Ready)
                nodeViewer.Activate();
            else
                ClearSelectionIfEditable();
            return true;
        }
        return false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only plain clicks on the background image count; clicks on nodes or the release of a
        // drag are ignored.
        if (eventData.pointerEnter != backgroundClickableImg.gameObject || eventData.dragging)
            return;
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                ClearSelectionIfEditable();
                break;
            case PointerEventData.InputButton.Middle:
                FitAIToViewport();
                break;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (IsReadOnly)
            return;
        // Dropping a link handle on empty background collapses the dragged link and, when the
        // tutorial feature is unlocked, opens creation of a new node at the drop point linked from
        // the handle's source node.
        NodeLinkHandle linkHandle = GetDragItemFromPointerB(eventData);
        if (linkHandle == null)
            return;
        if (!linkHandle.IsDragging)
            return;
        linkHandle.CollapseLink();
        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature18))
            CreateNodeAtScreenPosition(MathUtil.ToVector3(eventData.position), linkHandle.SourceNodeViewer.NodeDataRef, AINode.NodeType.None, true);
    }

    public NodeLinkHandle GetDragItemFromPointerB(PointerEventData eventData)
    {
        GameObject dragged = eventData.pointerDrag;
        if (dragged == null)
            return null;
        NodeLinkHandle linkHandle = dragged.GetComponent<NodeLinkHandle>();
        if (linkHandle == null)
            return null;
        if (linkHandle.SourceNodeViewer == this)
            return null;
        return linkHandle;
    }

    private NodeViewer CreateNodeViewer(AINode node, bool refresh = true, bool playSpawnAnimation = false)
    {
        // Viewers come from a pool under nodesContainer, so state left from earlier use is reset
        // here.
        GameObject go = FeatureGate.GetInstance()
                                   .Spawn(nodeViewerPfb, Vector3.zero, Quaternion.identity,
                                       nodesContainer, true, FeatureGate.SpawnMode.Pooled);
        RectTransform rt = go.GetComponent<RectTransform>();
        // Puts the new viewer last among its siblings, so it draws above the existing ones.
        rt.SetAsLastSibling();
        rt.localScale = Vector3.one;
        NodeViewer nv = go.GetComponent<NodeViewer>();
        nv.Initialize(this, node);
        NodeViewers.Add(nv);
        // A viewer with a duplicate id is still added to the list, but only the first viewer with
        // that id stays in the id map.
        if (nodeViewerById.ContainsKey(nv.NodeDataRef.NodeId))
            Debug.LogErrorFormat("Unable to register #{0} node viewer: ID already registered!", nv.NodeDataRef.NodeId);
        else
            nodeViewerById.Add(nv.NodeDataRef.NodeId, nv);
        // Reads the node's data into the viewer before any optional refresh or spawn animation.
        nv.UpdateFromNode();
        if (refresh)
            nv.RefreshDisplay();
        if (playSpawnAnimation)
            nv.PlaySpawnAnimation();
        return nv;
    }

    [SerializeField]
    protected Image backgroundClickableImg;
    [SerializeField]
    protected float aiLoadingFrameDurationBudget;

    public virtual bool IsBackNavigationAllowed()
    {
        return true;
    }

    public virtual bool IsEditingAllowed()
    {
        return true;
    }

    public virtual bool IsNodeMovementAllowed()
    {
        return true;
    }

    /// <summary>
    /// Adding nodes is off by default; subclasses that allow it must override this.
    /// </summary>
    public virtual bool IsAddingNodeAllowed()
    {
        return false;
    }

    public void ShowAIMaxSizeError()
    {
        // Shown at most once per load, because LoadAIAsync resets the flag.
        if (maxSizeErrorShown)
            return;

        SharedConfigManager.SharedGameConfig gameConfig = SharedConfigManager.Instance.GetSharedConfig();
        DialogService
            .GetInstance()
            .Open(
                "AIEditor", "AIMaxSizeError", null,
                ListUtility.MakeArray(gameConfig.EditorMaxAISize.ToString(), gameConfig.CommitMaxAISize.ToString()),
                null, null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Default,
                null, null, null, null);

        maxSizeErrorShown = true;
    }

    public AINode.NodeVisibility GetNodeStatusForAI(AINode node) => GetNodeStatus(node);

    public Vector2I SnapToGridOffset(Vector2I pos) => SnapToGrid(pos);

    public bool NMOPIIHLGAM() => IsVisible();

    public void LoadAIAsyncWithBackStack(AiBehaviorTree ai, bool readOnly = false, bool fitToViewport = true, AiBehaviorTree linkFromAI = null, AINode linkToNode = null, bool popFromStack = false, Action onLoaded = null, bool showLoadingPanel = false, Action onLoadCancelled = null, bool forceReload = false, List<IAIReference> customNavigationHistory = null, bool refreshBackToParentButton = true, bool updateNavigationHistory = true)
    {
        // Forwards every argument unchanged to LoadAIAsync.
        LoadAIAsync(ai, readOnly, fitToViewport, linkFromAI, linkToNode, popFromStack, onLoaded, showLoadingPanel, onLoadCancelled, forceReload, customNavigationHistory, refreshBackToParentButton, updateNavigationHistory);
    }
}

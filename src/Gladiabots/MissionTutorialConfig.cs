/*
 * Defines a mission tutorial as a Unity asset: attack power modifiers for player and NPC, paired
 * available and locked lists of target kinds, actions, conditions, filters and selectors, allowed
 * bot model names and favourite targets, and an array of step records. Each StepBehaviour carries
 * a step's start conditions, callbacks, locked features, elements to show, hide, enable or
 * disable, world and UI highlight settings, message texts with a sprite, next-button settings and
 * animation flags. FeatureLockConfig pairs one locked feature with an unlock step name. Every
 * message-position getter on a step applies the same portrait-or-default choice.
 */
using System;
using UnityEngine;

namespace Gladiabots
{
	/// <summary>
	/// With no arguments, CreateAssetMenu adds this type to the Assets &gt; Create menu under its
	/// type name, so instances can be created in the editor.
	/// </summary>
	[CreateAssetMenu]
	public class MissionTutorialConfig : ScriptableObject
	{
		/// <summary>
		/// Serializable lets Unity store each step inside the asset and show it in the Inspector.
		/// Because this is a struct, copying an element of StepBehaviours into a local gives an
		/// independent copy, so edits to that local never reach the array; write through
		/// StepBehaviours[i] instead.
		/// </summary>
		[Serializable]
		public struct StepBehaviour
		{
			public string Name;

			/// <summary>
			/// Header only adds an Inspector caption above the next field; it does not affect the
			/// stored data or the field order.
			/// </summary>
			[Header("Start Conditions")]
			public bool CanBeExecutedSeveralTimes;

			public float StartDelay;

			public string RequiredPreviousStepName;

			public string ForbiddenPreviousStepName;

            /// <summary>
            /// A step has both a single StartEvent and a StartEvents array, and the two are stored
            /// independently.
            /// </summary>
            public TutorialManager.TutorialEvent StartEvent;

            public TutorialManager.TutorialEvent[] StartEvents;

			[Header("Callbacks")]
            public TutorialManager.CallbackType[] Callbacks;

			[Header("Features")]
            public TutorialManager.LockedFeature[] LockedFeatures;

			[Header("Visibility")]
            public TutorialManager.SceneElementId[] ShowElements;

            public TutorialManager.SceneElementId[] HideElements;

			[Header("Interactivity")]
            public TutorialManager.SceneElementId[] EnableElements;

            public TutorialManager.SceneElementId[] DisableElements;

			[Header("World highlight")]
            public TutorialManager.SceneElementId WorldHighlight;

			public Vector3 WorldOffset;

			[Header("UI highlight")]
            public TutorialManager.SceneElementId UIHighlight;

			[Header("Highlight")]
			public bool HideHighlighterBorders;

			public Vector3 ScreenPositionOffset;

			public Vector2 AdditionalScreenSize;

			public bool BlockOuterInteractions;

			public bool BlockInnerInteractions;

			/// <summary>
			/// TextArea(1, 10) shows a multi-line box that grows from one to ten lines before it
			/// scrolls; MobileMessage below uses the same setting.
			/// </summary>
			[Header("Message")]
			[TextArea(1, 10)]
			public string Message;

			[TextArea(1, 10)]
			public string MobileMessage;

			public Sprite sprite;

			[Header("Next Button")]
			public bool DisplayNextButton;

            /// <summary>
            /// Default message position, and also the fallback whenever the portrait position below
            /// is null or the device is not in portrait.
            /// </summary>
            public ColorPalette.RelativePosition HighlighterMessagePosition;

            /// <summary>
            /// May stay null, in which case portrait layouts reuse HighlighterMessagePosition.
            /// </summary>
            public ColorPalette.RelativePosition PortraitHighlighterMessagePosition;

            public TutorialManager.TutorialEvent NextButtonEvent;

			public float NextButtonEventDelay;

			public float NextButtonEventDelayRealtime;

			[Header("Animations")]
			public bool DisplayClickAnim;

			public float ClickAnimDirection;

			public bool DisplayDragAnim;

            /// <summary>
            /// DragAnimStart and DragAnimEnd name scene elements with the same SceneElementId type
            /// used by the highlight and visibility lists.
            /// </summary>
            public TutorialManager.SceneElementId DragAnimStart;

            public TutorialManager.SceneElementId DragAnimEnd;

			public bool DisplayOnePointDragAnim;

			public float OnePointDragAnimAngle;

			public bool DisplayDragScreenAnim;

			public bool DisplayZoomAnim;

            /// <summary>
            /// Chooses by orientation at call time. In portrait with a non-null portrait position,
            /// that position is returned; in portrait with it null, or in any non-portrait state,
            /// HighlighterMessagePosition is returned. IsPortrait is queried on every call, so two
            /// calls on either side of a rotation can differ. Because &amp;&amp; short-circuits,
            /// the null check runs only when IsPortrait returns true.
            /// </summary>
            public ColorPalette.RelativePosition ResolveMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            /// <summary>
            /// Same body as ResolveMessagePosition, and so is every getter from here through
            /// GetStepPortraitAnchor; a change to the rule has to be made in each copy to keep them
            /// matching.
            /// </summary>
            public ColorPalette.RelativePosition ChooseMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition PickMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition SelectMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition FindMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}
        
            public ColorPalette.RelativePosition GetMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetMessageAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetMessageSlot()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetHighlightPosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetHighlightAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetHighlightSlot()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            /// <summary>
            /// The Portrait prefix does not change the rule: outside portrait this still returns
            /// HighlighterMessagePosition.
            /// </summary>
            public ColorPalette.RelativePosition GetPortraitMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetPortraitMessageAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetPortraitMessageSlot()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetPortraitHighlightPosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetPortraitHighlightAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetPortraitHighlightSlot()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}
        
            public ColorPalette.RelativePosition GetStepMessagePosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepMessageAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepMessageSlot()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepHighlightPosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepHighlightAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepHighlightSlot()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepPortraitPosition()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}

            public ColorPalette.RelativePosition GetStepPortraitAnchor()
			{
				if (DeviceInfo.IsPortrait() && PortraitHighlighterMessagePosition != null)
				{
					return PortraitHighlighterMessagePosition;
				}
				return HighlighterMessagePosition;
			}
		}

		/// <summary>
		/// Serializable so each entry in LockedFeatureConfigs can be edited in the Inspector; the
		/// unlock step is named by a plain string rather than by a reference to a StepBehaviour.
		/// </summary>
		[Serializable]
		public struct FeatureLockConfig
		{
            public TutorialManager.LockedFeature Feature;

			public string UnlockStepName;
		}

		/// <summary>
		/// Both modifiers are plain 64-bit values with no range enforced in this class.
		/// </summary>
		public long PlayerAttackPowerModifier;

		public long NPCAttackPowerModifier;

		public FeatureLockConfig[] LockedFeatureConfigs;

        /// <summary>
        /// From here to LockedSelectorCategories, each selectable kind appears twice, as an
        /// Available array and a Locked array of the same type, with category-level arrays
        /// alongside; the same value can sit in both lists of a pair.
        /// </summary>
        public TargetSelection.TargetKind[] AvailableTargetTypes;

        public TargetSelection.TargetKind[] LockedTargetTypes;

        public TargetSelection.TypeCategory[] AvailableTargetTypeCategories;

        public TargetSelection.TypeCategory[] LockedTargetTypeCategories;

        public AINode.ActionKind[] AvailableActions;

        public AINode.ActionKind[] LockedActions;

        public AINode.ActionCategory[] AvailableActionCategories;

        public AINode.ActionCategory[] LockedActionCategories;

        public AINode.ConditionKind[] AvailableConditions;

        public AINode.ConditionKind[] LockedConditions;

        public TargetSelection.FilterCategory[] AvailableFilterCategories;

        public TargetSelection.FilterCategory[] LockedFilterCategories;

        public TargetSelection.SelectorCategory[] AvailableSelectorCategories;

        public TargetSelection.SelectorCategory[] LockedSelectorCategories;

		/// <summary>
		/// Bot models are listed by string name rather than by asset reference.
		/// </summary>
		public string[] AvailableBotModels;

        /// <summary>
        /// Holds whole TargetSelection objects, unlike the other lists, which hold kinds or
        /// categories.
        /// </summary>
        public TargetSelection[] AvailableFavoriteTargets;

		/// <summary>
		/// Steps are kept as one serialized array of structs, in the order set in the Inspector.
		/// </summary>
		public StepBehaviour[] StepBehaviours;

		public void ValidateAvailableTargets()
		{
		}

		public void ValidateLockedTargets()
		{
		}

		public void ValidateActions()
		{
		}

		public void ValidateConditions()
		{
		}

		public void ValidateFilters()
		{
		}

		public void ValidateSelectors()
		{
		}

		public void ValidateSteps()
		{
		}

		[ContextMenu("Fix")]
		public void FixConfig()
		{
		}

		public void ValidateFeatures()
		{
		}

		public void ValidateCallbacks()
		{
		}

		public void ValidateVisuals()
		{
		}
	}
}

/*
 * Extra names that forward to GameServerController's own members, passing every argument
 * unchanged.
 */
using System;
using System.Collections.Generic;

// GameServerController's members that its callers use and its first file lacks
public partial class GameServerController
{

	public static GameServerController FetchInstance() { return Instance; }
	public static GameServerController GetInstance3() { return Instance; }

	/// <summary>
	/// Both general names lead to the stats URL; only GetSiteUrl leads to the tournament URL.
	/// </summary>
	public string GetWebUrl(string path) { return GetStatsUrl(path); }
	public string GetUrl(string path) { return GetStatsUrl(path); }
	public string GetSiteUrl(string path) { return GetTournamentUrl(path); }

	/// <summary>
	/// The value returned is the chapter's stats URL, under an id name.
	/// </summary>
	public string GetLeaderboardId(int chapter) { return GetCampaignChapterStatsUrl(chapter); }
	/// <summary>
	/// Same call as the next line: both give the level's stats URL for that mode, chapter and
	/// level.
	/// </summary>
	public string GetRankingItemId(Match.GameMode gameMode, int chapter, int level) { return GetCampaignLevelStatsUrl(gameMode, chapter, level); }
	public string GetCampaignLeaderboardText(Match.GameMode gameMode, int chapter, int level) { return GetCampaignLevelStatsUrl(gameMode, chapter, level); }

	public void ShowSetEmailDialog(string email, bool isRequired) { ShowEmailInput(email, isRequired); }
	public void PromptForEmail() { ShowEmailRequiredDisclaimer(); }
	public void ShowLoginOrRegister() { ShowPlayerAccountRequiredDisclaimer(); }
	/// <summary>
	/// These defaults apply rather than SendRequest's own, so a caller that omits arguments sends a
	/// timeout of -1, with the error dialog on and loading shown.
	/// </summary>
	public void PostRequest<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true) { SendRequest(service, parameters, onSuccess, errorHandler, loadingTitle, loadingMessage, showErrorDialog, timeout, showLoading); }
	/// <summary>
	/// Same forwarding as PostRequest, with the same defaults.
	/// </summary>
	public void JLNAAMHGAGG<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true) { SendRequest(service, parameters, onSuccess, errorHandler, loadingTitle, loadingMessage, showErrorDialog, timeout, showLoading); }
}

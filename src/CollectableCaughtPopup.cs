/*
 * Shows a caught or found collectable: its 3D model, name, description and length on a ruler with
 * a pointer, plus the player's local record. InitializeBase caches the transforms and labels that
 * UpdatePanel and the other methods index by key, so it must run first. UpdatePanel fills the
 * panel and, on Google Play builds, can request a weekly global top-10 board. The results come
 * back through RetrieveScoresSuccessful or RetrieveScoresFailed, which fill the pooled score
 * fields. LoadPlayerDataSuccessful then adds player details and scrolls the list toward the
 * player's own row. Share either closes the popup or starts a Facebook share, depending on catch
 * state and options.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CollectableCaughtPopup : Popup {

  /// <summary>
  /// Stays Bug unless UpdatePanel sees a shell item. Share picks the Facebook action from this
  /// value.
  /// </summary>
  protected ItemCollectableData.CollectableTypes collectableType = ItemCollectableData.CollectableTypes.Bug;

  [SerializeField]
  private GameObject collectableScorePrefab;

  protected Item item;

  /// <summary>
  /// Both ids stay empty until UpdatePanel handles a shell. Before then, record lookups and board
  /// requests use the empty strings.
  /// </summary>
  protected string scoreId = string.Empty;
  protected string leaderboardId = string.Empty;

  protected Dictionary<string, UILabel> labels = new Dictionary<string, UILabel>();

  /// <summary>
  /// Drives the length label, the four ruler numbers and the pointer position.
  /// </summary>
  protected float length;
  protected LocalizedObject titleLocalizedObject;

  private bool isCaught;

  private Renderer cachedRenderer;
  private MeshFilter cachedMeshFilter;

  private UIGrid grid;
  protected UIPanel panel;
  protected UIScrollView scrollView;
  protected Vector3 panelPosition = Vector3.zero;

  /// <summary>
  /// Number of grid rows the rank panel is scrolled down by Reposition. UpdatePanel resets it to 0.
  /// </summary>
  private int focusedIndex;

  // Collectable Scores
  protected List<LeaderboardScoreField> collectableScores = new List<LeaderboardScoreField>();

  public CollectableCaughtPopup() {

  }

  public override void InitializeBase() {
    base.InitializeBase();

    cachedTransforms.Add("Information", cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Information"));
    cachedTransforms.Add("Title", cachedTransforms["PopupPanel"].FindChild("Content/Header/Title"));
    cachedTransforms.Add("Record", cachedTransforms["PopupPanel"].FindChild("Content/Header/Record"));
    cachedTransforms.Add("Object", cachedTransforms["Information"].FindChild("CollectablePanel/ObjectHolder/Object"));
    cachedTransforms.Add("RankGrid", cachedTransforms["PopupPanel"].FindChild("Content/FriendRankings/RankPanel/RankGrid"));
    // Ruler1 and Ruler2 are two of the four ruler labels, and AlignPointer uses the distance
    // between them as one unit.
    cachedTransforms.Add("Ruler1", cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Length_1"));
    cachedTransforms.Add("Ruler2", cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Length_2"));
    cachedTransforms.Add("Pointer", cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Pointer"));
    cachedTransforms.Add("ContinueButton", cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton"));
    cachedTransforms.Add("ShareButton", cachedTransforms["PopupPanel"].FindChild("Content/ShareButton"));
    cachedTransforms.Add("ShowLeaderboard", cachedTransforms["RankGrid"].FindChild("ShowLeaderboardButton"));
    cachedTransforms.Add("RetrievingScores", cachedTransforms["PopupPanel"].FindChild("Content/FriendRankings/RetrievingScores"));

    titleLocalizedObject = cachedTransforms["Title"].GetComponent<LocalizedObject>();

    labels.Add("Title", cachedTransforms["Title"].GetComponent<UILabel>());
    labels.Add("Species", cachedTransforms["Information"].FindChild("Species/Label").GetComponent<UILabel>());
    labels.Add("Record", cachedTransforms["Information"].FindChild("Record/Label").GetComponent<UILabel>());
    labels.Add("Length", cachedTransforms["Information"].FindChild("Length/Label").GetComponent<UILabel>());
    labels.Add("Description", cachedTransforms["Information"].FindChild("Description/Label").GetComponent<UILabel>());
    // Caches ruler labels Length_0 to Length_3 under the keys Ruler0 to Ruler3.
    for (int i = 0; i < 4; i++) {     
      labels.Add("Ruler" + i, cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Length_" + i).GetComponent<UILabel>());
    }

    cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
    cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

    grid = cachedTransforms["RankGrid"].GetComponent<UIGrid>();

    panel = cachedTransforms["RankGrid"].parent.GetComponent<UIPanel>();
    scrollView = panel.GetComponent<UIScrollView>();

    grid = cachedTransforms["RankGrid"].GetComponent<UIGrid>();

    // Captured once as the unscrolled position that Reposition offsets from.
    panelPosition = panel.cachedTransform.localPosition;
  }

  protected override void Initialize() {
    base.Initialize();

    // Pools 11 score fields under RankGrid. RetrieveScoresSuccessful fills them by score index, so
    // a score list longer than the pool would run past it.
    InitializeObjects<LeaderboardScoreField>(collectableScores, 11, collectableScorePrefab, cachedTransforms["RankGrid"]);
  }

  public override void Enable() {
    base.Enable();

    cachedTransforms["PopupPanel"].FindChild("Content/FriendRankings/Background/Title/Title").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, 10);
  }

  private void Reposition() {
    scrollView.ResetData();
    grid.Reposition();

    // The panel moves up by whole rows while the clip offset moves down by the same amount, so the
    // content appears scrolled. For example, a cellHeight of 60 with focusedIndex 2 gives +120 in
    // y and a clip offset of -120.
    panel.cachedTransform.localPosition = panelPosition + new Vector3(0f, grid.cellHeight * focusedIndex, 0f);
    panel.clipOffset = new Vector2(0f, -grid.cellHeight * focusedIndex);
  }

  public virtual void UpdatePanel(Item item, bool isCaught, bool retrieveScores = false) {
    this.item = item;
    this.isCaught = isCaught;

    // A shell has no popup class of its own: this one takes its type, its found length (or its record) and the one board of all shells.
    if (item.CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell) {
      collectableType = ItemCollectableData.CollectableTypes.Shell;
      scoreId = string.Format("{0}_{1}", collectableType, item.ID);
      leaderboardId = "Shells";
      // A caught shell shows its own length. Otherwise the stored local record for this shell's
      // scoreId is shown instead.
      length = isCaught ? item.CurrentStage.CollectableData.Length : Manager<LeaderboardManager>.Instance.GetLocalRecord(scoreId);
    }

    if (this.item != null) {
      this.item.CreateItemAppearence();
    }

    if (isCaught) {
      Manager<AchievementsManager>.Instance.HandleCollectAchievement(false);
    }

    // Clear scores
    focusedIndex = 0;
    // Clears every pooled score field so rows from a previous board are not left showing.
    collectableScores.HandleAction((LeaderboardScoreField s) => s.Clear());

    cachedTransforms["ShowLeaderboard"].gameObject.SetActive(false);
    cachedTransforms["RetrievingScores"].gameObject.SetActive(true);

    cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
    item.UpdateMesh(cachedMeshFilter);
    item.UpdateMaterials(cachedRenderer, false);

    // The title appears when the item was just caught or a length above zero is known.
    UpdateInformation(isCaught || length > 0f);

    labels["Length"].text = length.ToString("F");
    labels["Record"].text = Manager<LeaderboardManager>.Instance.GetLocalRecord(scoreId).ToString("F");
    for (int i = 0; i < 4; i++) {
      // Sets the four ruler numbers around the length. For 3.4, ceiling 4 minus 2 gives 2, 3, 4,
      // 5. For 0.6, ceiling 1 minus 0 gives 1, 2, 3, 4. For exactly 1, ceiling 1 minus 1 gives 0,
      // 1, 2, 3.
      int correcion = length < 1f ? 0 : length == 1f ? 1 : 2;
      labels["Ruler" + i].text = (Math.Ceiling(length) - correcion + i).ToString();
    }

    AlignPointer();

    // Scores are requested only when asked for and only on Google Play builds. The id is stored on
    // LeaderboardManager before the top-10 weekly global request.
    if (retrieveScores && BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay) {
      string googleLeaderboardID = Manager<LeaderboardManager>.Instance.GetGoogleLBID(leaderboardId);
      Manager<LeaderboardManager>.Instance.LastLeaderBoardId = googleLeaderboardID;
      Debug.Log("[UpdatePanel] " + leaderboardId + " (" + googleLeaderboardID + ")");
      GooglePlayManager.instance.LoadTopScores(googleLeaderboardID, GPBoardTimeSpan.WEEK, GPCollectionType.GLOBAL, 10);
    }
  }

  /// <summary>
  /// Score i fills field i. Entries with rank or score -1 are skipped, which leaves their field
  /// cleared. Each accepted entry's player record is gathered for the details step.
  /// </summary>
  public void RetrieveScoresSuccessful(List<GPScore> scores) {
    Debug.Log(string.Format("[RetrieveScoresSuccessful] Retrieved {0} scores", scores.Count));
    List<GooglePlayerTemplate> playerList = new List<GooglePlayerTemplate>();
    for (int i = 0; i < scores.Count; i++) {
      Debug.Log("i: " + i);
      Debug.Log("COL: " + this.collectableScores[i]);
      Debug.Log("SCORES: " + scores[i]);
      Debug.Log("PLID: " + scores[i].playerId);
      Debug.Log("MY PLID: " + GooglePlayManager.instance.player.playerId);
      if (scores[i].rank == -1 || scores[i].score == -1) continue;
      collectableScores[i].UpdateScore(scores[i], scores[i].playerId == GooglePlayManager.instance.player.playerId);
      playerList.Add(GooglePlayManager.instance.GetPlayerById(scores[i].playerId));
    }
    Debug.Log("DONE");

    if (collectableScores.Find(s => s.IsPlayerScore) != null) {
      LoadPlayerDataSuccessful(playerList);
    } else if (Manager<LeaderboardManager>.Instance.GetLocalRecord(scoreId) > 0f) {
      LoadPlayerDataSuccessful(playerList);
    } else {
      LoadPlayerDataSuccessful(playerList);
    }
  }

  public void RetrieveScoresFailed(string error) {
    Debug.LogWarning("Retrieving scores failed: " + error);

    // On failure the spinner is swapped for the leaderboard button, and the score fields stay as
    // UpdatePanel cleared them.
    cachedTransforms["RetrievingScores"].gameObject.SetActive(false);
    cachedTransforms["ShowLeaderboard"].gameObject.SetActive(true);
  }

  public void LoadPlayerDataSuccessful(List<GooglePlayerTemplate> players) {
    foreach (GooglePlayerTemplate player in players) {
      // Matches player details to fields by player id, so the player list may arrive in any order.
      LeaderboardScoreField scoreField = collectableScores.Find(s => s.PlayerId == player.playerId);

      if (scoreField != null) {
        scoreField.UpdateInformation(player);
      }
    }

    cachedTransforms["RetrievingScores"].gameObject.SetActive(false);
    cachedTransforms["ShowLeaderboard"].gameObject.SetActive(true);
    int playerIndex = collectableScores.FindIndex(s => s.IsPlayerScore);
    // Aims to show two rows above the player, or three when the player is the last gathered entry.
    // For example, index 5 of 8 gives 3, and index 7 of 8 gives 4. A missing player gives -1 - 2 =
    // -3 before Min(0) is applied.
    focusedIndex = (playerIndex - (playerIndex == players.Count - 1 ? 3 : 2)).Min(0);
    Reposition();
  }

  public void ShowLeaderboard() {
    Manager<LeaderboardManager>.Instance.ShowLeaderboard(leaderboardId);
  }

  /// <summary>
  /// Only the title depends on collection state. Species and description are always filled from the
  /// item.
  /// </summary>
  private void UpdateInformation(bool isCollected) {
    if (isCollected) {
      titleLocalizedObject.UpdateLabel(string.Empty, item.LocalizedDisplayName.ToUpper());
    } else {
      labels["Title"].text = string.Empty;
    }

    labels["Species"].text = item.LocalizedDisplayName;
    labels["Description"].text = item.LocalizedDescription;
  }

  private void AlignPointer() {
    float residue = length - (int)length;
    // A whole length is treated as a full unit rather than zero.
    if (residue == 0f) residue = 1f;
    // For 3.4, the residue 0.4 gives -0.1; for 3.0 it gives 0.5; for 0.6 it gives -(1.5 - 0.6) =
    // -0.9. The pointer x is then set to that fraction of the Ruler1 to Ruler2 spacing.
    float percentage = length > 1f ? residue - 0.5f : -(1.5f - length);

    Vector3 pointerPosition = cachedTransforms["Pointer"].localPosition;
    pointerPosition.x = (cachedTransforms["Ruler2"].localPosition.x - cachedTransforms["Ruler1"].localPosition.x) * percentage;
    cachedTransforms["Pointer"].localPosition = pointerPosition;
  }

  public void Share() {
    // Closes without sharing when nothing was caught this time or share messages are turned off in
    // the options.
    if (!isCaught || !Manager<DataManager>.Instance.Options.ShareMessages) {
      Close();
    } else {
      // Bugs and jellyfish share a Catch action and shells a Find action. Any other type neither
      // shares nor closes here.
      if (collectableType == ItemCollectableData.CollectableTypes.Bug || collectableType == ItemCollectableData.CollectableTypes.Jellyfish) {
        Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Catch, item.ID, FacebookManager.ScreenshotType.TakeScreenshot, this));
      } else if (collectableType == ItemCollectableData.CollectableTypes.Shell) {
        Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Find, item.ID, FacebookManager.ScreenshotType.TakeScreenshot, this));
      }  
    }
  }
}

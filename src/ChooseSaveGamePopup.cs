/*
 * Shows a local save and a cloud save side by side, each button labelled with the level worked out
 * from that save's stored XP, and acts on whichever one the player picks. The save that was not
 * picked is first uploaded as a backup record. After that upload, picking the local save keeps it
 * and runs a synchronization. Picking the cloud save writes it into the active save slot, shows a
 * restart message and freezes game time. AssignSaveGames reads the button fields, so it needs
 * InitializeBase to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class ChooseSaveGamePopup : Popup {

  SelectSaveGameButton selectedSaveGameButton;
  SelectSaveGameButton localSaveGameButton;
  SelectSaveGameButton cloudSaveGameButton;

  public ChooseSaveGamePopup() {

  }

  public override void Enable() {
    base.Enable();

    // Stores the current game data each time the popup opens, before either save has been chosen.
    HandleData.SaveGame();
  }

  public override void InitializeBase() {
    base.InitializeBase();

    cachedTransforms.Add("Content", cachedTransforms["PopupPanel"].FindChild("Content"));

    localSaveGameButton = CachedTransforms["Content"].FindChild("LocalSaveButton").GetComponent<SelectSaveGameButton>();
    // The type is set before Init, and the click handling later branches on this type.
    localSaveGameButton.SaveGameType = SelectSaveGameButton.SaveGameTypes.Local;
    localSaveGameButton.Init();

    cloudSaveGameButton = CachedTransforms["Content"].FindChild("FacebookSaveButton").GetComponent<SelectSaveGameButton>();
    cloudSaveGameButton.SaveGameType = SelectSaveGameButton.SaveGameTypes.Cloud;
    cloudSaveGameButton.Init();
  }

  public void AssignSaveGames(string localSave, string cloudSave) {
    AssignSaveGame(localSaveGameButton, localSave);
    AssignSaveGame(cloudSaveGameButton, cloudSave);
  }

  public void AssignSaveGame(SelectSaveGameButton button, string saveGame) {
    button.SaveGame = saveGame;

    // A null or empty save is labelled level 1. A non-empty save must decode to a dictionary
    // holding a "LevelManager" dictionary with an "XP" entry, or the lookups below throw.
    if (!string.IsNullOrEmpty(saveGame)) {
      var saveDictionary = Json.decode(saveGame) as Dictionary<string, object>;
      var levelManagerDictionary = saveDictionary["LevelManager"] as Dictionary<string, object>;

      button.UpdateLevellabel(Manager<LevelManager>.Instance.GetLevelFromXP(Convert.ToInt32(levelManagerDictionary["XP"])));
    } else {
      button.UpdateLevellabel(1);
    }
  }

  public void SelectSaveGame(SelectSaveGameButton button) {
    Debug.Log("SelectSaveGame");

    selectedSaveGameButton = button;
    Debug.Log(selectedSaveGameButton == localSaveGameButton ? "Localsave" : "CloudSave");

    ConfirmSaveGame();
  }

  private void ConfirmSaveGame() {
    ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.PleaseWait);
    Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

    var fbUser = Manager<FacebookManager>.Instance.LoggedInUser;
    var parseManager = Manager<ParseManager>.Instance;
    
    // The backup holds the save the player rejected, and backupType names it. For example,
    // choosing the local button uploads the cloud save's text tagged "CloudSave".
    parseManager.Save("BackupSaveData", new Dictionary<string, object> {
      { "name", fbUser.DisplayName },
      { "profileId", fbUser.ProfileID },
      { "backupType", selectedSaveGameButton == localSaveGameButton ? "CloudSave" : "Localsave" },
      { "data", selectedSaveGameButton == localSaveGameButton ? cloudSaveGameButton.SaveGame : localSaveGameButton.SaveGame }
    }, () => {
      // This runs only once the backup upload reports completion, so the rejected save is stored
      // before either save is acted on.
      if (selectedSaveGameButton.SaveGameType == SelectSaveGameButton.SaveGameTypes.Local) {
        HandleData.SaveGame();

        // The manual-sync flags are cleared, and both popups closed, only after the
        // synchronization callback fires. Parse sync is allowed again as the last step.
        Manager<ParseManager>.Instance.Synchronize(false, () => {
          HandleData.SetInt("NeedsManualSync", 0);
          HandleData.SetInt("SyncedOnce", 1);


          ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).Close();
          ((ChooseSaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>("ChooseSaveGamePopup")).Close();
        
          Manager<ParseManager>.Instance.AllowParseSync();
        }, null);
      } else if (selectedSaveGameButton.SaveGameType == SelectSaveGameButton.SaveGameTypes.Cloud) {
        // Parse sync is stopped before the cloud data replaces the active save, and this branch
        // does not turn it back on.
        Manager<ParseManager>.Instance.StopParseSync();

        HandleData.SetString(HandleData.ActiveSaveId, selectedSaveGameButton.SaveGame);
        HandleData.SetInt("NeedsManualSync", 0);
        HandleData.SetInt("SyncedOnce", 1);

        ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).Close();
        ((ChooseSaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>("ChooseSaveGamePopup")).Close();

        ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.RestartGame);
        Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

        // Freezes scaled time so gameplay halts behind the restart message.
        Time.timeScale = 0f;
      }
    });
  }


}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ConnectionManager : Manager<ConnectionManager>
{

    #region Properties

    public enum ConnectionTypes
    {
        Disconnected,
        Connected,
        UpdateAvailable,
        Error
    }

    private ConnectionTypes connectionType;

    //prevent possible double calls of the same courotine
    private Coroutine onPauseCoroutine;
    private bool isPaused;
    #endregion //Properties

    #region Getters

    public ConnectionTypes ConnectionType
    {
        get { return connectionType; }
        set { connectionType = value; }
    }

    public bool PersistantConnection
    {
        get {
            
            // This getter has a side effect: with persistence off it forces Connected on every
            // read, so the coroutines that return early still leave the game online.
            if(!BuildProfile.Instance.PersistantConnection)
            {
                connectionType = ConnectionTypes.Connected;
            }

            return BuildProfile.Instance.PersistantConnection;
        }
    }

    public bool IsConnected
    {
        get { return connectionType == ConnectionTypes.Connected; }
    }

    #endregion //Getters

    public override void Initialize()
    {
        base.Initialize();

        AddURL("GetServerTime", "get_server_time", ".php");
        AddURL("GetVersion", "get_version_multiple_platform", ".php");
        AddURL("ValidateConnection", "validate_connection", ".php");
        AddURL("CanMakePurchase", "can_make_purchase", ".php");
        AddURL("ValidateTransaction", "validate_transaction", ".php");

        //felix invasion => parse.com
        AddURL("NotificationRegister", "notification_register_parse", ".php");
        AddURL("NotificationPublish", "notification_publish_parse", ".php");
        AddURL("RegisterFBUser", "set_userdata", ".php");
        AddURL("AdsPrior", "ads_prior_multiple_platform", ".php");

    }


    // Retrieves the advertisement priority
    public IEnumerator GetAdvertisementPriority()
    {
        if (!BuildProfile.Instance.AdvertisementsEnabled)
        {
            yield break;
        }

        string id = "AdsPrior";
        Dictionary<string, object> data = null;

        //Build data request
        data = new Dictionary<string, object>
        {
            {"platform", BuildProfile.Instance.StoreVersion.ToString()},
            {"version", BuildProfile.Instance.VersionCode.ToString()}
        };

        WWW www = CreateConnection(id, data);

        yield return www;


        if (!HasError(www, "[GetAdvertisementPriority]"))
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                Manager<AdvertisementManager>.Instance.SetupAdvertisementPriority(www.text);
            }
            else
            {
                Manager<AdvertisementManager>.Instance.SetupAdvertisementPriority(null);
            }
        }
        else
        {
            Manager<AdvertisementManager>.Instance.SetupAdvertisementPriority(null);
        }
    }


    // Retrieves the connection information
    public IEnumerator GetServerTime(bool reconnect = false)
    {
        if (!PersistantConnection)
        {
            yield break;
        }
        
        bool testReconnect = true;
        bool reconnecting = reconnect;
        while (testReconnect)
        {
            // Waiting while a menu message is active stops the reconnect popup from replacing one
            // the player has not closed yet.
            while (Manager<MenuManager>.Instance.MessageActive)
            {
                yield return new WaitForSeconds(Time.deltaTime);
            }
            
            if (reconnecting)
            {
                ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.Reconnecting);
                Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
                // The short pause keeps the Reconnecting popup on screen before the next request
                // replaces it.
                yield return new WaitForSeconds(1.5f);
                reconnecting = false;
            }

            WWW www = CreateConnection("GetServerTime");
            yield return www;

            
            if (!HasError(www,"[GetServerTime]"))
            {
                //Make sure that the value does have a conversion
                if (!string.IsNullOrEmpty(www.text))
                {
                    //Set the server time
                    double unixTime = www.text.Parse<double>(0);
                    // A zero or unparsable time counts as failure and falls through to the
                    // NoConnection message, the same as a network error.
                    if (unixTime != 0)
                    {
                        TimeData.ServerTime = TimeData.UnixTimeStampToDateTime(unixTime);

                        connectionType = ConnectionTypes.Connected;

                        testReconnect = false;

                        // Only popups this loop raised are closed, so unrelated messages stay open
                        // after a reconnect.
                        if ((((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).Enabled &&
                             ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).MessageType == FeedbackMessage.MessageTypes.NoConnection) ||
                            (((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).Enabled &&
                             ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).MessageType == ProgressMessage.MessageTypes.Reconnecting))
                        {
                            Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
                        }

                        connectionType = ConnectionTypes.Connected;
                        // Clearing the handle lets the next unpause start a fresh time sync;
                        // failures loop here instead of returning, so the handle is held until
                        // success.
                        onPauseCoroutine = null;
                        yield break;
                    }
                }
            }

            ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.NoConnection);
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
            // Each failed attempt shows NoConnection, and the next pass waits until that message
            // is closed before trying again.
            reconnecting = true;
        }
    }

    // Compare the current version with version on the server
    public IEnumerator GetVersion()
    {
        if (!PersistantConnection)
        {
            yield break;
        }

        //Build data request
        var data = BuildProfile.Instance.GetVersionData();
        WWW www = CreateConnection("GetVersion", data);
        yield return www;

        if (!HasError(www, "[GetVersion]"))
        {
            // float.Parse uses the invariant culture, so a VersionNumber like "1.2" parses the
            // same on devices that use a comma decimal separator.
            float versionNumber = float.Parse(BuildProfile.Instance.VersionNumber, System.Globalization.CultureInfo.InvariantCulture);

            //Make sure the value does have a conversion
            if (!string.IsNullOrEmpty(www.text))
            {
                // The server version must be strictly higher than the local one; an equal version
                // counts as Connected.
                connectionType = float.Parse(www.text, System.Globalization.CultureInfo.InvariantCulture) > versionNumber ? ConnectionTypes.UpdateAvailable : ConnectionTypes.Connected;
            }
            else
            {
                connectionType = ConnectionTypes.Error;
            }

        }
    }

    //Validates connections after x amount of time to see if theres no extra
    public IEnumerator ValidateConnection()
    {
        if (!PersistantConnection)
        {
            yield break;
        }

        WWW www = CreateConnection("ValidateConnection");
        yield return www;

        if (!HasError(www, "[ValidateConnection]"))
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                Debug.Log(www.text);
            }
            else
            {
                connectionType = ConnectionTypes.Error;
            }
        }

    }

    //Validates the transaction before making it
    public IEnumerator CanMakePurchase()
    {
        WWW www = CreateConnection("CanMakePurchase");
        yield return www;

        if (!HasError(www, "[CanMakePurchase]"))
        {
            // Initialize Purchase, its a valid transaction id
            if (!string.IsNullOrEmpty(www.text))
            {
                Manager<InAppPurchaseManager>.Instance.InitializePurchase();
            }
            else
            {
                connectionType = ConnectionTypes.Error;
            }
        }

    }

    //Registers the installation with parse
    //Doesn't take into accountn if the device is already registered.
    //All the relevant player data for Felix Invasion.
    //Takes: String: Device type, obtained from Notification manager. 
    //       String: Device token, obtained from Notification manager.
    //       String: Device installation ID. obtained from Notification manager.
    //       String: Username, from the facebook manager
    //       String: Facebook ID, obtained from the facebook manager
    //       String: App version
    //       String: Parse API version, currently 1.4.3          
    public IEnumerator RegisterInstallationWithParse(string deviceToken)
    {
        //As if yet, we don't want to register for for notifications on any other platform than Android or iOS
        if ((BuildProfile.Instance.Platform != BuildProfile.BuildPlatform.Android) && (BuildProfile.Instance.Platform != BuildProfile.BuildPlatform.iOS))
        {
            yield break;
        }

        // The delay gives the Facebook login time to finish before the logged-in user is checked.
        yield return new WaitForSeconds(2.0f);

        if (Manager<FacebookManager>.Instance.LoggedInUser == null)
        {
            //don't register installations without a logged in facebook user
            yield break;
        }
        Debug.Log("DEVICE TOKEN REGISTERING: " + deviceToken);
        string id = "NotificationRegister";
        Dictionary<string, object> data = null;



        //Build data request
        data = new Dictionary<string, object>
        {
            {"deviceType", BuildProfile.Instance.Platform == BuildProfile.BuildPlatform.Android ? "android" : "ios"}, //machine readable processes on the server!
            {"deviceToken", deviceToken},
            {"deviceUUID", SystemInfo.deviceUniqueIdentifier},
            {"facebookId", Manager<FacebookManager>.Instance.LoggedInUser.ProfileID},
            {"username", Manager<FacebookManager>.Instance.LoggedInUser.DisplayName},
            {"appVersion", BuildProfile.Instance.VersionNumber},
            {"parseVersion", "1.4.3"}
        };


        WWW www = CreateConnection(id, data);

        yield return www;

        if (!HasError(www, "[RegisterInstallation]"))
        {
            Debug.Log(www.text);
        }

    }



    //publish a notification
    //Pushes a Notification to ALL the facebook ID's set in targets
    //TargetString should be set up with: facebookId1,facebookId2,facebookId3 etcetc.
    public IEnumerator PublishNotification(NotificationManager.PushNotificationType pushType, string[] targets, string message)
    {
        string totalTargets = string.Join(",", targets);
        byte[] _byteMsg = System.Text.Encoding.UTF8.GetBytes(message);
        // The message is Base64-encoded and then URL-escaped, so any UTF-8 text passes in one form
        // field; the server has to reverse both steps.
        string _encodedMsg = Convert.ToBase64String(_byteMsg);
        message = WWW.EscapeURL(_encodedMsg); 

        string id = "NotificationPublish";
        Dictionary<string, object> data = null;



        //Build data request
        data = new Dictionary<string, object>
        {
            {"pushType", System.Enum.GetName(typeof(NotificationManager.PushNotificationType), pushType)}, //machine readable processes on the server!
            {"targets", totalTargets},
            {"message", message}
        };


        WWW www = CreateConnection(id, data);

        yield return www;

        if (!HasError(www, "[PublishNotification]"))
        {
            Debug.Log(www.text);
        }
    }

    //If the user is logged in, register the information for our ip stats
    public IEnumerator RegisterFBUser()
    {
        if (!Manager<FacebookManager>.Instance.IsLoggedIn)
        {
            yield break;
        }

        string id = "RegisterFBUser";
        Dictionary<string, object> data = null;

        //Build data request
        data = new Dictionary<string, object>
        {
            {"facebookID", Manager<FacebookManager>.Instance.LoggedInUser.ProfileID},
            {"age", Manager<FacebookManager>.Instance.LoggedInUser.Age},
            {"country", Manager<FacebookManager>.Instance.LoggedInUser.Country},
            {"male", Convert.ToInt32(Manager<FacebookManager>.Instance.LoggedInUser.IsMale)},
            {"email", Manager<FacebookManager>.Instance.LoggedInUser.Email}
        };

        WWW www = CreateConnection(id, data);
        yield return www;

        if (!HasError(www, "[RegisterFBUser]"))
        {
            Debug.Log(www.text);
        }

    }



    #region Error

    // Handles connection errors
    protected override bool HasError(WWW www,string errorType = null, bool handlePersistant = true)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            // Only change our connection when connection type is not null
            if (handlePersistant && PersistantConnection)
            {
                connectionType = ConnectionTypes.Error;
            }

            // Show our error
            if(!string.IsNullOrEmpty(errorType))
            {
                Debug.LogError(string.Format("[HasError type={0}] {1}", errorType, www.error));
            }
        }

        return !string.IsNullOrEmpty(www.error);
    }


    #endregion //Error

    #region Pause

    public bool IsPaused
    {
        get { return isPaused; }
    }


    // On application pause and unpause update our server time 
    void OnApplicationPause(bool pauseStatus)
    {
        // This comparison depends on the enum order: every state before INGAME skips pause
        // handling, so pausing in menus never marks the game disconnected.
        if (Manager<GameManager>.Instance.CurrentGameState < GameManager.GameState.INGAME)
        {
            return;
        }

        isPaused = pauseStatus;
        // If we have not paused the app, handle the unpause code
        if (!pauseStatus)
        {
            // The null check prevents a second GetServerTime loop while one is already retrying.
            if (PersistantConnection && onPauseCoroutine == null )
            {
                onPauseCoroutine = StartCoroutine(GetServerTime());
            }

            // Needed to update the music in case the music was disabled in settings
            if (!Manager<AudioManager>.Instance.IsPlaying("Music2"))
            {
                Manager<AudioManager>.Instance.Play("Music2");
            }
        }
        else // When we pause the app make sure we have a disconnected error
        {
            // Pausing always marks the game disconnected, so IsConnected is false until the time
            // sync after resume succeeds.
            connectionType = ConnectionTypes.Disconnected;
        }
    }

    #endregion //Pause
}

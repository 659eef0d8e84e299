/*
 * Holds a Facebook friend's profile fields, pending requests and profile textures cached per
 * picture type. SetProfilePicture drives loading. When no texture is cached for the requested
 * type, it shows the default picture and records that type in pictureLoadingtype. It then starts a
 * load and polls pictureLoaded until the download path sets it. Graph API types first fetch a
 * picture URL and then download it. Invite downloads the stored pictureUrl directly. Requests are
 * stored once per ID and split by type into gifts (Send or Invite) and asks.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// Class that defines a FBUser
public class FBUser
{
    public enum PictureTypes
    {
        ObjectButton,
        UserField,
        Popup,
        Invite,
    }

    private string displayName = null;
    private string profileID = null;
    private string email = null;
    private string country = null;
    private int age = 0;
    private bool isMale = false ;
    private bool installed = false;
    private string pictureUrl = null;
    private bool isToggled = false;
    private PictureTypes pictureLoadingtype = PictureTypes.ObjectButton;
    private bool pictureLoaded = false;

    /// <summary>
    /// Delegates to the full constructor with empty email and country, age 0 and isMale false.
    /// </summary>
    public FBUser(string _displayName, string _profileID, bool _installed = false, string pictureUrl = null) : this(_displayName, _profileID, string.Empty, string.Empty, 0, false, _installed, pictureUrl)
    {
        
    }

    public FBUser(string displayName, string profileID, string email, string country, int age, bool isMale, bool installed = false,string pictureUrl=null)
    {
        this.displayName = displayName;
        this.profileID = profileID;
        this.email = email;
        this.country = country;
        this.age = age;
        this.isMale = isMale;
        this.installed = installed;
        // The toggle starts equal to installed, and Reset restores it to that value.
        this.isToggled = installed;
        this.pictureUrl = pictureUrl;
    }

    private Dictionary<PictureTypes, Texture> profilePicture = new Dictionary<PictureTypes, Texture>();

    private List<FBRequest> pendingRequests = new List<FBRequest>();

    /// Returns the name of the user
    public string DisplayName { get { return displayName; } }

    /// Returns the profile id of the user
    public string ProfileID { get { return profileID; } set { profileID = value; } }

    /// Returns the email of the user
    public string Email { get { return email; } set { email = value; } }

    /// Returns the country of the user
    public string Country { get { return country; } set { country = value; } }

    /// Returns the age of the user
    public int Age { get { return age; } set { age = value; } }

    /// Returns whether the user is male
    public bool IsMale { get { return isMale; } set { isMale = value; } }

    /// Returns profile picture of the user 
    public Dictionary<PictureTypes, Texture> ProfilePicture { get { return profilePicture; }  }

    /// Returns if the user has installed the game
    public bool Installed { get { return installed; } }

    /// Gets all pending requests
    public List<FBRequest> PendingRequests { get { return pendingRequests; } }

    public string PictureUrl { get { return pictureUrl; } set { pictureUrl = value; } }

    /// Returns whether this user is selected for ingamefriends
    public bool IsToggled { get{ return isToggled;} set { isToggled = value; } }

    private void LoadProfilePicture(PictureTypes pictureTypes)
    {
        // Builds a Graph API path from profileID. UserField asks for 64, ObjectButton for 128 and
        // Popup for 256 pixel squares. redirect=false makes the response carry a URL instead of
        // the image.
        string picture = "/v2.4/" + profileID;
        switch (pictureTypes)
        {
            case PictureTypes.UserField:
                picture = picture + "/picture?redirect=false&height=64&width=64";
                break;
            case PictureTypes.ObjectButton:
                picture = picture + "/picture?redirect=false&height=128&width=128";
                break;
            case PictureTypes.Popup:
                picture = picture + "/picture?redirect=false&height=256&width=256";
                break;
            case PictureTypes.Invite:
                // Invite bypasses the Graph API. An empty pictureUrl marks the load finished, so
                // the waiting coroutine ends and keeps the default picture.
                if (!string.IsNullOrEmpty(pictureUrl))
                {
                    Manager<FacebookManager>.Instance.StartCoroutine(DownloadProfilePicture());
                }
                else
                {
                    pictureLoaded = true;
                }
                return;
        }
        FB.API(picture, HttpMethod.GET, ProfilePictureCallBack);
    }

    private IEnumerator DownloadProfilePicture()
    {
        // Runs through FacebookManager's StartCoroutine because FBUser is a plain class and cannot
        // start coroutines itself.
        WWW www = new WWW(pictureUrl);

        yield return www;

        HandleTextureLoaded(www.texture);
    }

    public void ProfilePictureCallBack(IGraphResult result)
    {
        // Overwrites pictureUrl with the URL from the response. If it is empty, there is nothing
        // to download and the load is marked finished.
        pictureUrl = IGraphResultExtensions.GetPictureURL(result);
        if (!string.IsNullOrEmpty(pictureUrl))
        {
            Manager<FacebookManager>.Instance.StartCoroutine(DownloadProfilePicture());
        }
        else
        {
            pictureLoaded = true;
        }
    }

    private void HandleTextureLoaded(Texture2D texture)
    {
        // A null texture is not cached, but pictureLoaded is still set so the waiting load ends.
        if (texture == null)
        {
            pictureLoaded = true;
            return;
        }
        // The texture is stored under pictureLoadingtype, which is the type SetProfilePicture set
        // before starting this load.
        texture.Compress(false);
        profilePicture[pictureLoadingtype] = texture;
        pictureLoaded = true;
    }

    public IEnumerator SetProfilePicture(UITexture uiTexture, PictureTypes pictureTypes)
    {
        if (!profilePicture.ContainsKey(pictureTypes))
        {
            uiTexture.mainTexture = Manager<FacebookManager>.Instance.DefaultProfilePicture;
            pictureLoadingtype = pictureTypes;
            pictureLoaded = false;
            LoadProfilePicture(pictureTypes);
            // Waits frame by frame until the Invite branch, the callback or HandleTextureLoaded
            // sets the flag. Each of these paths sets it, including the ones that fail.
            while (!pictureLoaded)
            {
                yield return new WaitForSeconds(Time.deltaTime);
            }
            System.GC.Collect();
        }
        // Falls back to the default picture when the load produced no texture.
        uiTexture.mainTexture = profilePicture.ContainsKey(pictureTypes) ? profilePicture[pictureTypes] : Manager<FacebookManager>.Instance.DefaultProfilePicture;
    }

    /// Handles the incoming of a new Request
    public void AddRequest(FBRequest request)
    {
        // A request whose ID is already pending is ignored, so repeats do not create duplicates.
        if (!pendingRequests.Exists(r => r.ID == request.ID))
        {
            pendingRequests.Add(request);
        }
    }

    /// Check if user has pending gift
    public bool HasGift()
    {
        foreach (var request in pendingRequests)
        {
            // Send and Invite count as gifts, and Ask counts as a request. Any other type falls in
            // neither group.
            if (request.RequestType == FBRequest.RequestTypes.Send || request.RequestType == FBRequest.RequestTypes.Invite)
                return true;
        }
        return false;
    }

    /// Gives a list of pending received gifts from this user
    public List<FBRequest> GetPendingGifts()
    {
        return pendingRequests.FindAll(r => r.RequestType == FBRequest.RequestTypes.Send || r.RequestType == FBRequest.RequestTypes.Invite);
    }

    /// Check if user has pending request
    public bool HasRequest()
    {
        foreach (var request in pendingRequests)
        {
            if (request.RequestType == FBRequest.RequestTypes.Ask)
                return true;
        }
        return false;
    }

    /// Gives a list of pending received requests from this user
    public List<FBRequest> GetPendingReceivedRequests()
    {
        return pendingRequests.FindAll(r => r.RequestType == FBRequest.RequestTypes.Ask);
    }

    public void Reset()
    {
        isToggled = installed;
    }
}

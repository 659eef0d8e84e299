/*
 * Wraps Facebook Graph API requests for the game's Open Graph stories: reading nodes, deleting,
 * uploading screenshots, publishing action stories and building a preview sentence. Two serialized
 * lists map internal object ids to a node type and id, and map actions to past-tense verbs. Each
 * Post and PostStory overload first checks FacebookManager's cached HasPublishPermission. When
 * that is false, it logs in for publishing, queries me/permissions and calls itself again only if
 * a post permission is granted. The screenshot story is a chain of callbacks (PostStoryScreenShot,
 * ImagePosted, ImageInformationAcquired) that shares action, object, message and screenshot ids
 * through instance fields, so starting a second chain before the first ends overwrites them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;

[System.Serializable]
public class OpenGraph {
    /// <summary>
    /// Each member's lowercased name is the last segment of the request path
    /// me/{NamespaceId}:{action}, so Levelup becomes levelup and renaming a member changes the URL
    /// used.
    /// </summary>
    public enum GraphAction {
        Buy,
        Catch,
        Finish,
        Levelup,
        Like,
        Receive,
        Talk,
        Unlock,
        Upgrade,
        Reach,
        Find,
        Make
    }

    /// <summary>
    /// The lowercased name is the form key that carries an object's node id in story posts, and it
    /// is the path segment in Get(GraphObject, ...).
    /// </summary>
    public enum GraphObject {
        Uncategorized,
        Article,
        Bridge,
        Bug,
        Building,
        Character,
        Fish,
        Garbage,
        Home,
        Item,
        LightHouse,
        Pack,
        Quest,
        SpeedUp,
        Level,
        Shell,
        Screenshot
    }

    /// <summary>
    /// Picks the word put before the object name in preview text. AOrAn chooses a or an by first
    /// letter, Nothing adds no word, and the others are written as their lowercased name.
    /// </summary>
    private enum GrammarArticlesPreposition { 
        Nothing, 
        AOrAn, 
        To, 
        For, 
        Of, 
        The
    }
    
    /// <summary>
    /// Entries are matched by InternalName in FindGraphDataById, and their Type and NodeId become
    /// the story's object field.
    /// </summary>
    [SerializeField] List<OpenGraphData> data = new List<OpenGraphData>();
    /// <summary>
    /// Matched by Action in GeneratePreviewStoryText to supply the past-tense verb.
    /// </summary>
    [SerializeField] List<OpenGraphGrammarData> grammarData = new List<OpenGraphGrammarData>();
    
    /// <summary>
    /// Both cases are listed because the first letter of the object name is tested as it stands.
    /// </summary>
    static readonly List<char> Vowels;
    /// <summary>
    /// Set by PostStoryScreenShot and read by ImageInformationAcquired after two network round
    /// trips.
    /// </summary>
    OpenGraphData graphData;
    GraphAction action;
    string objectId;
    /// <summary>
    /// message, action and objectId are also read by Post(string, byte[], ...) for the upload form
    /// and the file name.
    /// </summary>
    string message;
    /// <summary>
    /// Filled from the photo upload response in ImagePosted, where screenshotId drives the
    /// follow-up image lookup.
    /// </summary>
    string screenshotId;
    string postId;
    
    /// <summary>
    /// When true, Get and the WWWForm and dictionary Post overloads first log in a user who is not
    /// logged in.
    /// </summary>
    bool _requireAuth = true;

    static OpenGraph() {
        Vowels = new List<char>();
        Vowels.Add('a');
        Vowels.Add('e');
        Vowels.Add('i');
        Vowels.Add('o');
        Vowels.Add('u');
        Vowels.Add('A');
        Vowels.Add('E');
        Vowels.Add('I');
        Vowels.Add('O');
        Vowels.Add('U');
    }
    
    public List<OpenGraphData> Data{
        get{
            return data;
        }
    }
    
    public List<OpenGraphGrammarData> GrammarData{
        get{
            return grammarData;
        }
    }
    
    public bool RequireAuth {
        get { return _requireAuth; }
        set { _requireAuth = value; }
    }

    /// <summary>
    /// Builds a versioned path, so Get("123", cb, "images") requests /v2.4/123?fields=images and a
    /// call with no fields leaves the query off. When auth is required and the user is logged out,
    /// it logs in for read and calls itself again from the login callback.
    /// </summary>
    public void Get(string  id, FacebookDelegate<IGraphResult> callback, params string[] fields) {
        string query = string.Empty;
        if (fields != null && fields.Length > 0) {
            query = "?fields=" + string.Join(",", fields);
        }

        // This local shadows the objectId field, which keeps the value stored by
        // PostStoryScreenShot.
        string objectId = "/v2.4/" + id + query;

        if (_requireAuth && !Manager<FacebookManager>.Instance.IsLoggedIn) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Read, () => { Get(id, callback, fields); }); 
        } else {
            FB.API(objectId, HttpMethod.GET, callback);
        }
    }

    public void Get(GraphAction action, FacebookDelegate<IGraphResult> callback, params string[] fields) {
        // Requests me/{NamespaceId}:{action}, with the action name lowercased.
        Get("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), callback, fields);
    }

    public void Get(GraphObject obj, FacebookDelegate<IGraphResult> callback, params string[] fields) {
        Get("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + obj.ToString().ToLower(), callback, fields);
    }

    /// <summary>
    /// Sends the DELETE straight to FB.API with no login or permission check. DeleteCallback can be
    /// passed as the callback to log the outcome.
    /// </summary>
    public void Delete(string id, FacebookDelegate<IGraphResult> callback = null) {
        FB.API(id, HttpMethod.DELETE, callback);
    }

    public void DeleteCallback(IGraphResult result) {
        if (HandleCallbackError("Deleting post", result))
            return;

        Debug.Log(result.RawResult);
    }
    
    #region Posting

    /// <summary>
    /// Coroutine, so run it with StartCoroutine. The fields are set before the first yield so the
    /// later callbacks see them. It waits for FacebookManager.GetScreenshot, which accepts a null
    /// texture by default, and then reads LastScreenshot.
    /// </summary>
    public IEnumerator PostStoryScreenShot(GraphAction action, string objectId, string message, Texture2D screenshot = null) {
        this.action = action;
        this.objectId = objectId;
        this.message = message;        

        yield return Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.GetScreenshot(screenshot));

        graphData = FindGraphDataById(objectId);
        if (graphData == null) {
            // Returning here ends the chain before anything is uploaded.
            Debug.LogError("Couldn't find GraphData for the objectId " + objectId + ". Make sure you've updated OpenGraph!");
            yield break;
        }

        //Need to ready the image into proper bytes before sending it.
        byte[] image = Manager<FacebookManager>.Instance.LastScreenshot.EncodeToPNG();
        // The texture is destroyed only after EncodeToPNG has produced the byte array, and the
        // reference is cleared so the next capture does not reuse it.
        Object.DestroyImmediate(Manager<FacebookManager>.Instance.LastScreenshot);
        Manager<FacebookManager>.Instance.LastScreenshot = null;
        // This is the first of two steps; ImagePosted stores the returned ids and fetches the image info.
        Post("me/photos", image, ImagePosted);
    }

    public void ImagePosted(IGraphResult result) {
        if (HandleCallbackError("Posting screenshot", result))
            return;

        // MiniJSON returns a Dictionary<string, object> for a JSON object. Any other result makes
        // the cast null and takes the error branch.
        var responseData = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        if (responseData != null) {
            object obj;
            // A missing key or a non-string value leaves the field null.
            screenshotId = (responseData.TryGetValue("id", out obj) ? obj : null) as string;
            postId = (responseData.TryGetValue("post_id", out obj) ? obj : null) as string;
            Debug.Log(string.Format("[PostStoryScreenShot] Posted. Object:{0}", objectId));
            // Without a photo id the chain ends here and no story is posted.
            if (!string.IsNullOrEmpty(screenshotId)) {
                Get(screenshotId, ImageInformationAcquired, "images");
            }
        } else {
            Debug.LogError(string.Format("[PostStoryScreenShot] Failed to deserialize a json response. Object:{0}", objectId));
        }
    }
    
    public void ImageInformationAcquired(IGraphResult result) {
        if (HandleCallbackError("Retrieving posted image", result))
            return;

        var responseData = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        if (responseData == null) {
            Debug.LogError(string.Format("[PostStoryScreenShot] Failed to get FB picture with id {0}", screenshotId));
        } else {
            // Only the first entry of the images array and its source URL are used.
            var list = responseData["images"] as List<object>;
            if (list == null || list.Count <= 0) {
                Debug.LogError(string.Format("[PostStoryScreenShot] Empty Data from deserialized response"));
            } else {
                object source;
                var sourceData = list[0] as Dictionary<string, object>;
                if (sourceData == null || !sourceData.TryGetValue("source", out source)) {
                    Debug.LogError(string.Format("[PostStoryScreenShot] No source(url) found"));
                } else {
                    // The story form holds the uploaded photo marked as user generated, its URL,
                    // the object under its lowercased type key (type Fish gives key fish with the
                    // node id) and the message if there is one.
                    var sendData = new Dictionary<string, string>();
                    sendData.Add("image:user_generated", "true");
                    sendData.Add("image:url", source.ToString());
                    sendData.Add(graphData.Type.ToString().ToLower(), graphData.NodeId);
                    if (!string.IsNullOrEmpty(message)) {
                        sendData.Add("message", message);
                    }
                    if (BuildProfile.Instance.HandleDebugging) {
                        Debug.Log(string.Format("Type: {0}, Node: {1}, Image: {2}, Message: {3}", graphData.Type, graphData.NodeId, source, message));
                    }

                    // Errors are only logged and nothing is retried.
                    PostStory(action, sendData, (sResult) => { HandleCallbackError("PostStoryCallback", sResult); });
                }
            }
        }
    }

    /// <summary>
    /// All three PostStory overloads share one gate. Without cached publish permission they log in
    /// for publishing, then CheckPublishPermission reruns the call only on success. The failure
    /// action is null, so nothing further happens on refusal.
    /// </summary>
    public void PostStory(GraphAction action, WWWForm formData, FacebookDelegate<IGraphResult> callback = null) {
        if (!Manager<FacebookManager>.Instance.HasPublishPermission) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                CheckPublishPermission( () => {
                    PostStory(action, formData, callback);
                }, null);
            });
        } else {
            if (BuildProfile.Instance.HandleDebugging) {
                Debug.Log(string.Format("Posting to url: {0}", "me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower()));
            }
            // Posts the form to me/{NamespaceId}:{action}, the same path that Get(GraphAction,
            // ...) reads.
            Post("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), callback, formData);
        }
    }
    
    public void PostStory(GraphAction action, Dictionary<string, string> dictionary, FacebookDelegate<IGraphResult> callback = null) {
        if (!Manager<FacebookManager>.Instance.HasPublishPermission) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                CheckPublishPermission(() => {
                    PostStory(action, dictionary, callback);
                }, null);
            });
        } else {
            if (BuildProfile.Instance.HandleDebugging) {
                Debug.Log(string.Format("Posting to url: {0}", "me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower()));
            }
            Post("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), callback, dictionary);
        }
    }
    
    public void PostStory(GraphAction action, string objectId, string message) {
        if (!Manager<FacebookManager>.Instance.HasPublishPermission) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                CheckPublishPermission(() => {
                    PostStory(action, objectId, message);
                }, null);
            });
        } else {
            // This local shadows the graphData field, so this overload leaves the screenshot
            // chain's state alone.
            OpenGraphData graphData = FindGraphDataById(objectId);
            if (graphData == null) {
                Debug.LogError("Couldn't find GraphData for the object " + objectId + ". Make sure you've updated OpenGraph!");
                return;
            }

            // A Quest object, for example, gives {"quest": NodeId}.
            Dictionary<string, string> sendData = new Dictionary<string, string> { { graphData.Type.ToString().ToLower(), graphData.NodeId } };

            if (!string.IsNullOrEmpty(message)) {
                sendData.Add("message", message);
            }

            Post("me/" + Manager<FacebookManager>.Instance.NamespaceId + ":" + action.ToString().ToLower(), (result) => { HandleCallbackError("PostStoryCallback", result); }, sendData);
        }

    }

    /// <summary>
    /// Builds a multipart form from the byte array and the message field. The file name joins the
    /// action and objectId fields, so Buy and "shell1" give Buyshell1.png, which reflects the last
    /// PostStoryScreenShot call.
    /// </summary>
    public void Post(string id, byte[] image, FacebookDelegate<IGraphResult> callback = null) {
        if (!Manager<FacebookManager>.Instance.HasPublishPermission) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                CheckPublishPermission(() => {
                    Post(id, image, callback);
                }, null);
            });
        } else {
            WWWForm formData = new WWWForm();
            if (!string.IsNullOrEmpty(message)) {
                formData.AddField("message", message);
            }
            formData.AddBinaryData("image", image, action + objectId + ".png");
            Post(id, callback, formData);
        }
    }
    /// <summary>
    /// After the publish gate, a logged-out user is logged in with All permissions before the POST
    /// when auth is required. The dictionary overload requests Publish instead.
    /// </summary>
    public void Post(string id, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null) {
        if (!Manager<FacebookManager>.Instance.HasPublishPermission) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                CheckPublishPermission(() => {
                    Post(id, callback, formData);
                }, null);
            });
        } else if (_requireAuth && !Manager<FacebookManager>.Instance.IsLoggedIn) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.All, () => {
                FB.API(id, HttpMethod.POST, callback, formData);
            });
        } else {
            FB.API(id, HttpMethod.POST, callback, formData);
        }
    }
    
    /// <summary>
    /// Goes through Get, so it also logs in for read first when auth is required, and
    /// PermissionCheck handles the response.
    /// </summary>
    public void CheckPublishPermission(System.Action hasPermissionAction, System.Action failedPermissionAction) {
        Get("me/permissions", (IGraphResult result) => {
            PermissionCheck(result, hasPermissionAction, failedPermissionAction);
        });
    }

    /// <summary>
    /// Grants when any entry of the response's data array names one of FacebookPostPermission's
    /// permissions with status granted, and one match is enough. After a request error, neither
    /// action runs. A missing data array runs only the failure action.
    /// </summary>
    void PermissionCheck(IGraphResult result, System.Action hasPermissionAction, System.Action failedPermissionAction) {
        if (HandleCallbackError("Permission Check", result))
            return;

        var responseData = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        List<string> permissionsToFind = new List<string>(Manager<FacebookManager>.Instance.FacebookPostPermission);

        if (responseData != null && responseData.ContainsKey("data")) {

            var dataList = responseData["data"] as List<object>;
            if (dataList != null) {
                bool hasPerms = false;
                foreach (var perm in dataList) {
                    var dictPerm = perm as Dictionary<string, object>;
                    var permString = (string)dictPerm["permission"];
                    var permStatus = (string)dictPerm["status"] == "granted";
                    for (int wl = 0; wl < permissionsToFind.Count; wl++) {
                        if (permissionsToFind[wl] == permString && permStatus)
                            hasPerms = true;
                    }
                }

                // Caches the outcome so later Post calls skip the check while it stays true.
                Manager<FacebookManager>.Instance.HasPublishPermission = hasPerms;
                if (Manager<FacebookManager>.Instance.HasPublishPermission) {
                    if (hasPermissionAction != null)
                        hasPermissionAction();
                } else {
                    if (failedPermissionAction != null)
                        failedPermissionAction();

                }
            } else {
                Debug.LogWarning("PermissionCheck failed with no permission values");
                if (failedPermissionAction != null)
                    failedPermissionAction();
            }
        } else {
            Debug.LogWarning("PermissionCheck failed with NULL data");
            if (failedPermissionAction != null)
                failedPermissionAction();
        }

    }
    public void Post(string id, FacebookDelegate<IGraphResult> callback = null, Dictionary<string, string> dictionary = null) {
        if (!Manager<FacebookManager>.Instance.HasPublishPermission) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                CheckPublishPermission(() => {
                    Post(id, callback, dictionary);
                }, null);
            });
        } else if (_requireAuth && !Manager<FacebookManager>.Instance.IsLoggedIn) {
            Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Publish, () => {
                FB.API(id, HttpMethod.POST, callback, dictionary);
            });
        } else {
            FB.API(id, HttpMethod.POST, callback, dictionary);
        }
    }

    #endregion

    /// <summary>
    /// Linear search that returns the first entry whose InternalName equals id, or null when none
    /// does.
    /// </summary>
    public OpenGraphData FindGraphDataById(string id) {
        return Data.Find((OpenGraphData graphData) => {
            return graphData.InternalName == id;
        });
    }
    
    /// <summary>
    /// Returns true when the result carries an error, after logging it under the given tag. The
    /// callbacks return early on true.
    /// </summary>
    public bool HandleCallbackError(string errorId, IGraphResult result) {
        var hasError = result.Error != null;
        if (hasError) {
            Debug.LogError("[" + errorId + "] " + result.Error);
        }
        return hasError;
    }

    public string GeneratePreviewStoryText(GraphAction storyAction, string objectId) {
        OpenGraphData ogd = FindGraphDataById(objectId);
        if (ogd == null) {
            Debug.LogError("Couldn't find story for " + storyAction + ". Object " + objectId);
            // Falls back to the bare action name, such as Buy.
            return storyAction.ToString();
        }

        return GeneratePreviewStoryText(storyAction, ogd.Type, ogd.Title);
    }
    
    /// <summary>
    /// With a name given, Levelup and Talk take to; Finish, Unlock and Reach take nothing; Upgrade
    /// takes the; other actions keep a or an. Without a name, the object's enum name is used with a
    /// or an.
    /// </summary>
    public string GeneratePreviewStoryText(GraphAction storyAction, GraphObject storyObject, string storyObjectName = "") {
        string preposition = string.Empty;
        GrammarArticlesPreposition ap = GrammarArticlesPreposition.AOrAn;
        
        if (!string.IsNullOrEmpty(storyObjectName)) {
            switch (storyAction) {
                case GraphAction.Levelup:
                case GraphAction.Talk:
                    ap = GrammarArticlesPreposition.To;
                    break;
                case GraphAction.Finish:
                case GraphAction.Unlock:
                case GraphAction.Reach:
                    ap = GrammarArticlesPreposition.Nothing;
                    break;
                case GraphAction.Upgrade:
                    ap = GrammarArticlesPreposition.The;
                    break;
            }
        } else {
            storyObjectName = storyObject.ToString();
        }
        
        if (ap != GrammarArticlesPreposition.Nothing) {
            if (ap == GrammarArticlesPreposition.AOrAn) {
                if (!string.IsNullOrEmpty(storyObjectName)) {
                    // Uses an when the first character is a vowel or a lowercase h, so Item gives
                    // an Item, Fish gives a Fish and Home gives a Home.
                    preposition = Vowels.Contains(storyObjectName[0]) || storyObjectName[0] == 'h' ? "an " : "a ";
                }
            } else {
                preposition = ap.ToString().ToLower() + " ";
            }
        }

        // Takes the first grammar entry for the action. The format line below reads its PastTense,
        // so each action used here needs an entry.
        OpenGraphGrammarData ogd = GrammarData.Find((OpenGraphGrammarData graphGrammarData) => {
            return graphGrammarData.Action == storyAction;
        });
        
        return string.Format("{0} {1} {2}{3}", "I", ogd.PastTense, preposition, storyObjectName);
    }
}

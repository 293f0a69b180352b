/*
 * This is a singleton wrapper over the Facebook Unity SDK, and all of its output goes to the Unity
 * log. Initial must run first: its completion callback activates the app. Login requests only the
 * public_profile read permission and logs the token's user ID and granted permissions. Share posts
 * a link and reports cancel, error, post ID or plain success.
 */
using UnityEngine;
using Facebook.Unity;

public class FBManager
{
	private static readonly FBManager _instance = new FBManager();
    
    private FBManager()
	{
		
	}
	
	public static FBManager Instance
	{
		get{ return _instance;}
	}
	
	public void Initial()
	{
        Facebook.Unity.FB.Init(InitComplete);
	}
	
	public void Login()
	{
        var permission = new System.Collections.Generic.List<string>(){ "public_profile" };
#pragma warning disable 0618
		Facebook.Unity.FB.LogInWithReadPermissions(permission,AuthCallback);
#pragma warning restore 0618
    }
	
	public void Share(string linkUri, string title, string content, string imageUri)
	{
        // Empty arguments become null URIs or empty strings. A non-empty string that is not a
        // valid absolute URI makes the System.Uri constructor throw before the share starts.
        Facebook.Unity.FB.ShareLink(
            string.IsNullOrEmpty(linkUri) ? null : new System.Uri(linkUri),
            string.IsNullOrEmpty(title) ? string.Empty : title,
            string.IsNullOrEmpty(content) ? string.Empty : content,
            string.IsNullOrEmpty(imageUri) ? null : new System.Uri(imageUri),
            ShareCallback);
	}
	
	private void InitComplete()
    {
        UnityEngine.Debug.Log("FB Init complete");
        Facebook.Unity.FB.ActivateApp();
    }
	
	private void AuthCallback (Facebook.Unity.ILoginResult result)
	{
		// This checks the SDK's login state rather than the result object, so an error and a
		// cancel both log as a cancelled login.
		if (FB.IsLoggedIn)
		{
			Facebook.Unity.AccessToken _aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
			Debug.Log(_aToken.UserId);

			foreach (string perm in _aToken.Permissions)
			{
			    Debug.Log(perm);
			}
		}
		else
		{
			Debug.Log("User cancelled login");
		}
	}

    private void ShareCallback(Facebook.Unity.IShareResult result)
	{
		// Cancel and error share one branch. A successful share without a post ID still counts as
		// success.
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: "+result.Error);
		}
		else if (!string.IsNullOrEmpty(result.PostId))
		{
			Debug.Log(result.PostId);
		}
		else
		{
			Debug.Log("ShareLink success!");
		}
	}
}

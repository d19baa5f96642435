// Stand-ins for the game's native plug-ins: UniWebView (a web view: it fetches the page through the
// web-server setting and prints its text), NativeGallery and NativeCamera (a gallery pick returns the
// file named by the CARDGAME_GALLERY_PICK setting; the camera writes a blank picture), SPShareUtility
// (prints what would be shared) and Google Sign-In, a sign-in service that signs in the account named
// by the CARDGAME_GOOGLE_ACCOUNT setting and cancels when none is set.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebView : MonoBehaviour
{
    public bool shown;
    public string pageText = string.Empty;

    public bool Show(bool fade = false, UniWebViewTransitionEdge transitionType = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        shown = true;
        return true;
    }

    public void Hide() { shown = false; }

    public void CleanCache() { pageText = string.Empty; }

    public void Load(string url, bool skipEncoding = false)
    {
        var request = UnityWebRequest.Get(url, new DownloadHandler());
        request.SendWebRequest();
        pageText = request.isNetworkError || request.isHttpError ? request.error : request.downloadHandler.text;
        Debug.Log("[web view] " + pageText);
    }
}

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public delegate void MediaPickCallback(string path);

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        var pick = StandIn.Settings.GalleryPick;
        callback(string.IsNullOrEmpty(pick) ? null : pick);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1)
    {
        if (!File.Exists(imagePath)) return null;
        var texture = new Texture2D(2, 2) { name = Path.GetFileName(imagePath) };
        return texture.LoadImage(File.ReadAllBytes(imagePath)) ? texture : null;
    }
}

public static class NativeCamera
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public delegate void CameraCallback(string path);

    public static Permission TakePicture(CameraCallback callback, int maxSize = -1)
    {
        var path = Path.Combine(Application.persistentDataPath, "camera-" + DateTime.Now.Ticks + ".png");
        File.WriteAllBytes(path, Texture2D.BlankPng);
        callback(path);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1) => NativeGallery.LoadImageAtPath(imagePath, maxSize);
}

public static class SPShareUtility
{
    public static void ShareMedia(string title, string text, Texture2D texture) =>
        Debug.Log("[share] " + title + ": " + text + (texture ? " + " + texture.name : string.Empty));

    public static void WhatsappShare(string text, Texture2D texture) =>
        Debug.Log("[share to WhatsApp] " + text + (texture ? " + " + texture.name : string.Empty));
}

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken, UseGameSignIn;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; internal set; }
        public string UserId { get; internal set; }
        public Uri ImageUrl { get; internal set; }
    }

    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        public class SignInException : Exception { }

        /// <summary>Signs in the account of the setting; cancelled when none is set.</summary>
        public Task<GoogleSignInUser> SignIn()
        {
            var result = new TaskCompletionSource<GoogleSignInUser>();
            var account = StandIn.Settings.GoogleAccount?.Split('|');
            if (account == null || account.Length < 3) result.SetCanceled();
            else result.SetResult(new GoogleSignInUser { DisplayName = account[0], UserId = account[1], ImageUrl = new Uri(account[2]) });
            return result.Task;
        }

        public void SignOut() => Debug.Log("[google] signed out");
    }
}

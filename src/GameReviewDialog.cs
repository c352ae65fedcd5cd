using UnityEngine;

/// <summary>
/// Asks once for a review in the store (GameUI.ShowReview opens it and marks the game rated).
/// </summary>
public class GameReviewDialog : GameFrameDialog
{
    /// <summary>
    /// Review button: opens the app's store page and closes.
    /// </summary>
    public void OnReview()
    {
        Application.OpenURL(GetStoreUrl());
        Hide(true);
    }

    /// <summary>
    /// Store page of this app for the platform it runs on.
    /// </summary>
    protected static string GetStoreUrl()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return string.Format(Constants.URL_STORE_IOS, Constants.APP_ID_IOS);
        }
        return string.Format(Constants.URL_STORE_AND, Constants.APP_ID_AND);
    }
}

/*
 * A review button for the view ReviewRequestController creates. While it exists it sets ReviewView
 * in AppState.uiViewMode. A touch logs analytics, may pass a parental gate, then opens the review.
 * On destroy it clears the flag and calls doneRequestReviewHandler.
 */
using UnityEngine.Analytics;
using UnityEngine;
using RENNOVIA.Services.ReviewRequest;

[DisallowMultipleComponent]
public class MageReviewButton : BaseOpenUrlButton
{   
	#region ScriptParams

	public GameObject uiView;

	/// <summary>
	/// ReviewRequestController attaches its handler here with +=; DoDestroy invokes it once,
	/// passing this button.
	/// </summary>
	public System.Action<MonoBehaviour> doneRequestReviewHandler;   

	//===============================
	#endregion

	#region OpenReview

	private void OpenReview()
	{
		// The view is removed a second after the review opens.
		ReviewRequestProxy.OpenReview();
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () =>
		{
			if (uiView != null)
			{
				Destroy(uiView);
				uiView = null;
			}
		}));
	}
	//=======================
	#endregion

	#region Call

	protected override void DoAwake()
	{
		base.DoAwake();
		AppState.instance.uiViewMode |= MageAppUIViewMode.ReviewView;
	}

	protected override void DoTouch() {
		// Without a view to remove (none given, or already removed) the touch is ignored.
		if (uiView == null)
			return;
		uaData["action"] = "touch";
		Analytics.CustomEvent(_uaOpenUrlEvent, uaData);

		if (widgetSettings.parentalGate)
		{
			// Only a success callback is given, so a cancelled gate logs nothing further and
			// leaves the view in place.
			AppState.instance.parentalGateSvc.CreateUIView(delegate (MonoBehaviour view)
			{
				uaData["action"] = "open";
				Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
				MgAudioHelper.Click();
				OpenReview();
			});
		}
		else
		{
			uaData["action"] = "open";
			Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
			MgAudioHelper.Click();
			OpenReview();
		}
	}

	protected override void DoDestroy() {
		AppState.instance.uiViewMode &= (~MageAppUIViewMode.ReviewView);
		if (doneRequestReviewHandler != null)
			doneRequestReviewHandler(this);
		base.DoDestroy();
	}
	//==================
	#endregion
}

/*
 * Decides whether to show a review prompt and shows it. Each RequestReview call counts an event.
 * Before any show, the prompt needs more events than the first threshold; after one, more than the
 * retry threshold. A shown prompt instantiates the review prefab under the UI container and wires
 * the caller's done handler to its button. Show count, thresholds and flags persist in PlayerPrefs
 * under a type-based prefix, and Remote Settings updates can replace both thresholds. DoAwake must
 * run first, since it sets the prefix every key uses.
 */
using System;
using UnityEngine;
using FullInspector;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;

namespace RENNOVIA.Services.ReviewRequest
{
	public class ReviewRequestController : GlobalSingletonBehaviour<ReviewRequestController>
	{
		#region MageField		
		private const string uriReviewPrefab = "UI/reviewUIView";

		private int _countRequest;		
		private int _countShow;
		private bool _isRetryShowing;
		private int _countEvent;

		private bool _enabledReview = true;		
		/// <summary>
		/// Defaults until ReadData or a remote update replaces them: the first prompt needs more
		/// than 2 events, later ones more than 4.
		/// </summary>
		private int _firstShowReview = 2;		
		private int _retryShowReview = 4;

		private string _playerPrefPrefix;
		//=========================
		#endregion

		#region Property
		public int countEvent {
			get { return _countEvent; }
		}

		public int  countRequest {
			get { return _countRequest; }
		}

		public int  retryShowReview {
			get { return _retryShowReview; }
		}
		//=========================
		#endregion

		#region SaveData
		private void SaveData()
		{
			// Any past show switches to the retry threshold permanently, and the flag is saved
			// with it.
			if (_countShow > 0)
				_isRetryShowing = true;

			PlayerPrefs.SetInt(_playerPrefPrefix + "_enabledReview", Convert.ToInt32(_enabledReview));
			PlayerPrefs.SetInt(_playerPrefPrefix + "_isRetryShowing", Convert.ToInt32(_isRetryShowing));
			PlayerPrefs.SetInt(_playerPrefPrefix + "_countShow", _countShow);
			PlayerPrefs.SetInt(_playerPrefPrefix + "_firstShowReview", _firstShowReview);
			PlayerPrefs.SetInt(_playerPrefPrefix + "_retryShowReview", _retryShowReview);
			PlayerPrefs.Save();
		}


		private void ReadData()
		{
			_enabledReview = (PlayerPrefs.GetInt(_playerPrefPrefix + "_enabledReview", 1) != 0);
			_isRetryShowing = (PlayerPrefs.GetInt(_playerPrefPrefix + "_isRetryShowing", 0) != 0);
			// Missing keys keep the current field values as their defaults.
			_countShow = PlayerPrefs.GetInt(_playerPrefPrefix + "_countShow", _countShow);
			_firstShowReview = PlayerPrefs.GetInt(_playerPrefPrefix + "_firstShowReview", _firstShowReview);
			_retryShowReview = PlayerPrefs.GetInt(_playerPrefPrefix + "_retryShowReview", _retryShowReview);
		}

		public void SetRetryShowReview(int newValue)
		{
			// Only raises the threshold; a smaller value is ignored, and the change is stored only
			// at the next SaveData.
			if (newValue > _retryShowReview)
				_retryShowReview = newValue;
		}
		//======================
		#endregion

		#region Functions
		private bool CanShowReview()
		{
			if (_enabledReview == false)
				return false;

			// Events are counted only while enabled. _countEvent is never persisted, so it
			// restarts at zero on each launch; with defaults and no earlier show, the third call
			// is the first to return true (2 < 3).
			_countEvent++;

			// A show starts the count again.
			return (!_isRetryShowing) ? _firstShowReview < _countEvent : _retryShowReview < _countEvent ;
		}

		private void CallRequest(Action<MonoBehaviour> doneRequestReviewHandler, Action errorRequestReviewHandler)
		{
			GameObject _uiReviewPrefab = MgCommonUtils.LoadCustomizePrefab(uriReviewPrefab);

			// A missing prefab calls the error handler and leaves the counts unchanged.
			if (_uiReviewPrefab == null) {
				if (errorRequestReviewHandler != null)
					errorRequestReviewHandler();
				return;
			}

			// Counts are updated and saved before instantiating, so the retry threshold applies
			// from the next request on.
			_countShow++;
			_countEvent = 0;
			SaveData();

			_uiReviewPrefab = Instantiate(_uiReviewPrefab);
			_uiReviewPrefab.transform.parent = GlobalSingletonBehaviour<AppState>.instance.uiContainer.transform;
			// Placed in world space 2 units along negative z.
			_uiReviewPrefab.transform.position = 2f * Vector3.back;
			_uiReviewPrefab.transform.localScale = Vector3.one;      

			// Expects a direct child of the prefab named MageReviewButton.
			GameObject _reviewButton = _uiReviewPrefab.transform.Find("MageReviewButton").gameObject;

			MageReviewButton _mageReviewButton = _reviewButton.GetComponent<MageReviewButton>();
			_mageReviewButton.doneRequestReviewHandler += doneRequestReviewHandler;
			_mageReviewButton.uiView = _uiReviewPrefab;
		}

		public void RequestReview(Action<MonoBehaviour> doneRequestReviewHandler,
			Action breakRequestReviewHandler, Action errorRequestReviewHandler = null)
		{
			if (CanShowReview() == false) {
				// A refused request has still counted its event before the break handler runs.
				if (breakRequestReviewHandler != null)
					breakRequestReviewHandler();
				return;
			}

			CallRequest(doneRequestReviewHandler, errorRequestReviewHandler);
		}
		//=========================
		#endregion

		#region RemoteUpdateController

		private RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

		private void HandleRemoteUpdate()
		{
			// Remote keys match the PlayerPrefs key names; missing keys keep the current values,
			// which are stored only at the next SaveData.
			_firstShowReview = RemoteSettings.GetInt(_playerPrefPrefix + "_firstShowReview", _firstShowReview);
			_retryShowReview = RemoteSettings.GetInt(_playerPrefPrefix + "_retryShowReview", _retryShowReview);
		}
		//======================
		#endregion

		#region Unity.Events

		protected override void DoAwake() {
			_playerPrefPrefix = MgCommonUtils.GetTypeToPlayerPrefs<ReviewRequestController>();
			ReadData();

			remoteUpdateHandler = HandleRemoteUpdate;
			RemoteSettings.Updated += remoteUpdateHandler;
		}

		protected override void DoDestroy() {
			// Saving on destroy keeps thresholds that were raised or updated remotely during the
			// session.
			SaveData();

			if (remoteUpdateHandler != null)
				RemoteSettings.Updated -= remoteUpdateHandler;
		}
		//====================
		#endregion
	}
}

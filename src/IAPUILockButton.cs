/*
 * A button that locks content behind a product. Touching it opens either the in-app purchase view
 * or the full-version view, chosen from IAP settings. Once the product reports as unlocked, the
 * button broadcasts completion, hides and destroys itself. DoAwake checks unlock state at once;
 * only if still locked does it subscribe to purchase and restore events and optionally schedule a
 * delayed recheck. __unlockProduct, once true, stops further checks and blocks touches.
 */
using FullInspector;
using UnityEngine;

//--------------------------------------------------------------//
public class IAPUILockButton : ButtonWidget {

	[InspectorCategory("IAP")]
	[InspectorHeader("Параметры IAP:")]
	[InspectorComment(CommentType.Info, "Если true, то productId одинаковый для ВСЕХ платформ!")]
	[InspectorMargin(16)]
	[InspectorOrder(0)]
	public bool uniProductId = true;

	[InspectorCategory("IAP")]
	[InspectorShowIf("uniProductId")]
	[InspectorOrder(1)]
	public string productId;

	[SerializeField]
	[InspectorHidePrimary]
	private string _iosProductId;
	[SerializeField, InspectorHidePrimary]
	private string _googleProductId;
	[SerializeField, InspectorHidePrimary]
	private string _amazonProductId;

	[InspectorCategory("IAP")]
	[InspectorHideIf("uniProductId")]
	[ShowInInspector]
	[InspectorOrder(1.1f)]
	public string smartProductId {
		get {
			// With uniProductId off, only the Google id is read and written here; the iOS and
			// Amazon fields are left untouched by this property.
			return (uniProductId) ? productId : _googleProductId;
		}
		set {
			if (!uniProductId) {
				_googleProductId = value;
			}else{
				productId = value;
			}
		}
	}

	[InspectorCategory("IAP")]
	[InspectorOrder(3)]
	public bool forceUIContainer = true;

	[InspectorCategory("IAP")]
	[InspectorMargin(12)]
	[InspectorOrder(2)]
	public GameObject parentInAppUIView;

	[InspectorCategory("IAP")]
	[InspectorComment(CommentType.Info, "Повторный вызов DoUnlockProduct через asyncDelay фреймов. Если 0 то не вызывается( стандартное поведение)!")]
	[InspectorRange(0.0f, 900.0f)]	
	[InspectorOrder(4)]
	public int asyncDelayRetryUnlock;

	private InAppProducts _products;
	private bool __unlockProduct;

	private AppSettings.IAPSettings _iapSettings;

	private bool _iapEnable = true; //defalut true
	private string _beforeCreateUIView = string.Empty;
	private string _cancelCreateUIView = string.Empty;

    //---------
#region functions

	protected virtual void DoUnlockProduct(bool productRefreshed) {
		// Skips the check when already unlocked, or when the caller passes false, such as a false
		// sent with mg_iapUIViewAfterClose.
		if (__unlockProduct || !productRefreshed) return;

		__unlockProduct = _products.GetUnlock(smartProductId);
		if (__unlockProduct) {
			
			Messenger.Broadcast<string, GameObject>("mg_iapUnlockProductComplete", smartProductId, this.gameObject);

			if ( _iapSettings.broadcastPMEvents )
				PlayMakerFSM.BroadcastEvent( "MG_IAP_UNLOCK_PRODUCT_COMPLETE" );

			if (this.gameObject != null)
			{
				this.gameObject.SetActive(false);
				// Deactivating first hides the button at once; the object itself is destroyed 0.2
				// seconds later.
				Destroy(this.gameObject, 0.2f);
			}
		}
	}

	private void OnActionComplete(IAPAction command, string a_productId, bool didSucceed, string error) {
		// Disabled or inactive buttons ignore results; OnEnable rechecks unlock state when they
		// come back.
		if ((enabled == false) || (gameObject.activeSelf == false)) return;
		
		if (didSucceed == false) return;

		// Accepts an event for this button's own id or for any id the product list matches by
		// segment, so a segment purchase can unlock a button with a different id.
		if (smartProductId != a_productId && _products.IsProductIdBySegment(a_productId) == false) return;
		
		// Product requests and closes never unlock; any other successful action rechecks through
		// GetUnlock.
		if ((command == IAPAction.RequestProduct) || (command == IAPAction.Close)) return;
		
		DoUnlockProduct(true);
	}

	private void OnIdleRestored(bool checkProductId, string a_productId, bool didSucceed, string error) {
		if ((enabled == false) || (gameObject.activeSelf == false)) return;

		if (didSucceed == false) return;

		// When checkProductId is false, any successful restore triggers the check whatever the id.
		if (checkProductId && smartProductId != a_productId && _products.IsProductIdBySegment(a_productId) == false) return;
		
		DoUnlockProduct(true);
	}

	private void DoCreateUIView()
	{
		if (_iapEnable) 
		{
			// If nothing is registered for the create event, an error is logged instead of
			// broadcasting.
			if(Messenger.eventTable.ContainsKey("mg_iapCreateUIView"))
				Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", smartProductId, parentInAppUIView);
			else
				Debug.LogError((name + ":IAPUILockButton: Not config InApp!").AddTime());
		} 
		else 
		{
			if(Messenger.eventTable.ContainsKey("mg_gfvCreateUIView"))
				Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", parentInAppUIView, gameObject);
			else
				Debug.LogError((name + ":IAPUILockButton: Not config Get Full Version !").AddTime());
		}
	}

	/// <summary>
	/// Зависимый TouchDown
	/// </summary>
	public bool DependencyDoTouch()
	{
		// Uses the same gate as a normal touch and returns true only when DoTouch ran.
		if (DoBreakTouch ())
			return false;
		DoTouch ();
		return true;
	}

	protected override void DoAwake()
	{
		base.DoAwake();

		__unlockProduct = false;

		_iapSettings = AppSettings.instance.iap;

		_iapEnable = _iapSettings.enabled;

		// The event names are fixed once at awake from the IAP enabled flag.
		_beforeCreateUIView = (_iapEnable) ? "mg_iapBeforeCreateUIView" : "mg_gfvBeforeCreateUIView";
		_cancelCreateUIView = (_iapEnable) ? "mg_iapCancelCreateUIView" : "mg_gfvCancelCreateUIView";

		_products = InAppProducts.instance;

		// Checking before subscribing lets an already unlocked product remove the button with no
		// listeners registered.
		DoUnlockProduct( true );

		// Returning here also skips the parent fallback and the delayed retry below.
		if (__unlockProduct)
			return;

		if (_iapEnable) {
			Messenger.AddListener<bool>("mg_iapUIViewAfterClose", DoUnlockProduct);
			Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
			Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
		}

		// Falls back to AppState.uiContainer only when no parent was assigned and forceUIContainer
		// is set.
		if (parentInAppUIView == null && forceUIContainer) {
			parentInAppUIView = AppState.instance.uiContainer;
		}

		// A value of zero or below schedules no delayed recheck.
		if(asyncDelayRetryUnlock <= 0)
			return;

		StartCoroutine(MgCoroutineHelper.WaitThenCallback(asyncDelayRetryUnlock, ()=> DoUnlockProduct( true )));
	}

	protected override bool DoBreakTouch () {
		AppState _appState = AppState.instance;
		// A touch is blocked while any UI view is shown, while widgets are locked, once the
		// product is unlocked, or when no product id is set.
		return (_appState.isShowUIView || _appState.lockWidgets || __unlockProduct || string.IsNullOrEmpty(smartProductId));
	}

	protected override void DoTouch () {
		Messenger.Broadcast(_beforeCreateUIView);

		if ( _iapSettings.broadcastPMEvents )
			PlayMakerFSM.BroadcastEvent( "MG_IAP_OPEN_UIVIEW" );

		// Behind the parental gate the view is created only from the success callback; the other
		// callback sends the cancel event instead.
		if (widgetSettings.parentalGate) {
			AppState.instance.parentalGateSvc.CreateUIView(delegate(MonoBehaviour view) {
				DoCreateUIView();
			}, delegate(MonoBehaviour view) {
				if ( _iapSettings.broadcastPMEvents )
					PlayMakerFSM.BroadcastEvent( "MG_IAP_CLOSE_UIVIEW" );
				Messenger.Broadcast(_cancelCreateUIView);
			});
		}else{
			DoCreateUIView();
		} //if-else
	}

	protected override void DoDestroy () {
		// Listeners were added only when IAP is enabled and the product was still locked at awake,
		// so each removal is guarded.
		if (_iapEnable) {
			if(Messenger.eventTable.ContainsKey("mg_iapUIViewAfterClose"))
				Messenger.RemoveListener<bool>("mg_iapUIViewAfterClose", DoUnlockProduct);

			if(Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
				Messenger.RemoveListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);

			if(Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
				Messenger.RemoveListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
		}		
	}

    private void OnEnable()
    {
        // Rechecking on enable catches an unlock that happened while the button was inactive and
        // ignored events.
        if (__unlockProduct == false)
            DoUnlockProduct(true);
    }
#endregion

}

/*
 * Wraps Unity Purchasing for non-consumable products. Start passes the configured product IDs to
 * Initialize, which registers them and hands this object to UnityPurchasing as the store listener.
 * Store callbacks (OnInitialized, ProcessPurchase, OnPurchaseFailed and the restore completion)
 * mark products bought in InAppProducts and report outcomes through Messenger broadcasts. Requests
 * arrive as Messenger messages registered in DoAwake: product-data requests, UI view creation and
 * closing, and purchase or restore actions routed through OnAction. The store references are
 * static and shared, IsInitialized gates the store calls, and one in-flight purchase flag blocks
 * overlapping purchases until a callback clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>, IStoreListener
{
#region StoreInfo
	/// <summary>
	/// Static, so every instance sees the references set by the first successful initialization,
	/// and Initialize returns early once both are set.
	/// </summary>
	private static IStoreController          m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider        m_StoreExtensionProvider;   // The store-specific Purchasing subsystems.
#endregion StoreInfo

	/// <summary>
	/// Set once InitiatePurchase returns, and cleared by ProcessPurchase, OnPurchaseFailed, a
	/// failed attempt in PurchaseNCP or ResetState; while it is true, PurchaseNCP refuses new
	/// purchases.
	/// </summary>
	private bool __purchaseInProcess = false;
	/// <summary>
	/// Starts true so the first successful initialization marks products that already hold a
	/// receipt as bought; it is cleared after that pass, so later initializations skip it.
	/// </summary>
	private bool __requestUpdatePurchase = true;
	/// <summary>
	/// Product the open UI view belongs to; IAPAction.Purchase buys this ID and ignores the ID sent
	/// with the action.
	/// </summary>
	private string __activeProductId = string.Empty;
	
#region to Iap state
	
	/// <summary>
	/// Only clears the in-flight purchase flag; runs on awake and whenever the UI view is released.
	/// </summary>
	private void ResetState()
	{
		__purchaseInProcess = false;
	}
	
	private static void SetProductBought(string productId)
	{
		InAppProducts.instance.UpdateBoughtProduct(productId);
	}
#endregion to Iap state

	public bool IsInitialized
	{
		get
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}
	}
	
	/// <summary>
	/// Returns the store's product collection, or null before initialization.
	/// </summary>
	private ProductCollection GetAllInitilizedProducts()
	{
		if(!IsInitialized)
		{
			DebugUILog("IAPProxyController: GetAllInitilizedProducts failed. Initialization isn't finished.");
			return null;
		}
		
		return m_StoreController.products;
	}

	/// <summary>
	/// Returns store-specific IDs. With onlyBoughtProducts, a product counts as bought when the
	/// store holds a non-empty receipt for it. Returns null before initialization, so callers must
	/// check for null.
	/// </summary>
	public List<string> GetAllInitilizedProducts(bool onlyBoughtProducts)
	{
		if(!IsInitialized)
		{
			DebugUILog("IAPProxyController: GetAllProducts failed. Initialization isn't finished");
			return null;
		}

		var ids = new List<string>(m_StoreController.products.all.Length);

		foreach(var item in m_StoreController.products.all)
		{
			if(onlyBoughtProducts)
			{
				if(!string.IsNullOrEmpty(item.receipt)) 
				{
					ids.Add(item.definition.storeSpecificId);
				}
			}
			else
			{
				ids.Add(item.definition.storeSpecificId);
			}
		}

		return ids;
	}

	/// <summary>
	/// Does nothing once initialized. Every non-empty ID is registered as non-consumable. When
	/// store_name is given, the same string is also registered as the product's ID for that named
	/// store. The result arrives later in OnInitialized or OnInitializeFailed.
	/// </summary>
	public void Initialize(List<string> purchase, string store_name = null)
	{
		// If we have already connected to Purchasing ...		
		if(IsInitialized)// ... we are done here.
			return;
		
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		if(string.IsNullOrEmpty(store_name))
		{
			DebugUILog("IAPProxyController: To initialization added:");
			
			foreach(var productId in purchase)
			{
				// Empty IDs are skipped and never reach the builder.
				if(string.IsNullOrEmpty(productId))
					continue;
				
				builder.AddProduct(productId, ProductType.NonConsumable);
				
				DebugUILog(" - " + productId);
			}
		}
		else
		{
			DebugUILog("IAPProxyController: To initialization added (" + store_name + "):");

			foreach(var productId in purchase)
			{
				if(string.IsNullOrEmpty(productId))
					continue;
				
				builder.AddProduct(productId, ProductType.NonConsumable, new IDs{ {productId, store_name}});
				
				DebugUILog("IAPProxyController: - " + productId);
			}
		}
		
		DebugUILog("IAPProxyController: Initializing InApp is started");
		UnityPurchasing.Initialize(this, builder);
	}
	
#region IStoreListener
	/// <summary>
	/// The references are stored first so IsInitialized is already true for the bought-products
	/// pass below, which returns null without them.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
		
		DebugUILog("IAPProxyController: Initialization is completed.");
		DebugUILog("IAPProxyController: RequestUpdateProducts: " + __requestUpdatePurchase);
		
		// One-time pass: each product whose receipt is present is marked bought in InAppProducts
		// before listeners hear that initialization finished.
		if(__requestUpdatePurchase)
		{
			var ids = GetAllInitilizedProducts(true);
			if(ids != null)
			{
				__requestUpdatePurchase = false;
				foreach(var id in ids)
				{
					DebugUILog("IAPProxyController: UpdateProduct: " + id);
					SetProductBought(id);
				}
			}

			// Each broadcast guarded by a ContainsKey check is sent only when a listener is
			// registered for that message; this one carries false and empty strings rather than a
			// product.
			if(Messenger.eventTable.ContainsKey(IAP.Message.IDLERESTOREDMSG))
			{
				Messenger.Broadcast(IAP.Message.IDLERESTOREDMSG, false, string.Empty, true, string.Empty);
			}
		}

		if(Messenger.eventTable.ContainsKey(IAP.Message.REQPRODUCTCOMPLETEMSG))
		{
			Messenger.Broadcast(IAP.Message.REQPRODUCTCOMPLETEMSG, IsInitialized);
		}

		Messenger.Broadcast(IAP.Message.REQPRODUCTCOMPLETEMSG, true);
	}
	
	
	/// <summary>
	/// The controller references stay null here, so the broadcast reports false.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
	    // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		DebugUILog("IAPProxyController: Initialization is failed: " + error.ToString());
		
		if(Messenger.eventTable.ContainsKey(IAP.Message.REQPRODUCTCOMPLETEMSG))
		{
			Messenger.Broadcast(IAP.Message.REQPRODUCTCOMPLETEMSG, IsInitialized);
		}
	}
#endregion IStoreListener
	
	
	/// <summary>
	/// Returns silently before initialization, with no broadcast. When the provider returns an
	/// Apple extension, the restore runs asynchronously; otherwise OnRestoreProductsFinished(false)
	/// runs at once. The Restore completion broadcast below is sent right after the restore starts,
	/// before its result is known.
	/// </summary>
	public void RestoreProducts()
	{
		// If Purchasing has not yet been set up ...
		if(!IsInitialized)
		{
			// ... stop restoring.
			return;
		}
		
		DebugUILog("IAPProxyController: RestorePurchases started ...");
		
		// Fetch the Apple store-specific subsystem.
		var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
		
		if(apple != null)
		{
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions(OnRestoreProductsFinished);
		}
		else
		{
			// Restore not available
			OnRestoreProductsFinished(false);
		}
		
		
		if(Messenger.eventTable.ContainsKey(IAP.Message.ACTIONCOMPLETEMSG))
		{
			Messenger.Broadcast(IAP.Message.ACTIONCOMPLETEMSG, IAPAction.Restore, string.Empty, true, "forceFlag");
		}
	}

	/// <summary>
	/// On failure it only logs. On success it reads the products that now hold receipts. With bulk
	/// purchase enabled, the first bulk ID in segment order found among them is marked bought,
	/// which marks every single product, and the method returns early. Example: bulk IDs [b1, b2]
	/// and receipts [p3, b2] process only b2. Otherwise each ID with a receipt is marked and
	/// announced in turn.
	/// </summary>
	private void OnRestoreProductsFinished(bool result)
	{
		if(!result)
		{
			DebugUILog("IAPProxyController: RestorePurchases finished with fail.");
			return;
		}
		
		DebugUILog("IAPProxyController: OnRestoreProductsFinished. Next products are bought at this moment:");
		
		var ids = GetAllInitilizedProducts(true);
		if(ids == null) 
			return;
		
		var iapPro = InAppProducts.instance;
		//для инаппов по расам, или установок ПРО покупки - сначала восстанавливаем ее, и если есть - выходим
		if(iapPro.CanIapPurchaseAll)
		{
			var proIds = iapPro.ProductIdsPurchaseAllBySegment;
			foreach(var id in proIds)
			{
				if(ids.Contains(id))
				{
					SetProductBought(id);
					DebugUILog("RESTORE PURCHASE ALL: " + id);
					
					if(Messenger.eventTable.ContainsKey(IAP.Message.IDLERESTOREDMSG))
					{
						Messenger.Broadcast(IAP.Message.IDLERESTOREDMSG, true, id, true, string.Empty);
					}
					
					return;
				}
			}
		}

		foreach(var id in ids)
		{
			SetProductBought(id);
			DebugUILog(" - " + id);

			if(Messenger.eventTable.ContainsKey(IAP.Message.IDLERESTOREDMSG))
			{
				Messenger.Broadcast(IAP.Message.IDLERESTOREDMSG, true, id, true, string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Starts a store purchase by general product ID. It is refused before initialization or while
	/// another purchase is in flight, and in both cases nothing is broadcast. A missing or
	/// unavailable product, or a thrown exception, sets the failure text, which is broadcast as a
	/// failed Purchase action. On success, the outcome arrives later in ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	public void PurchaseNCP(string productId)
	{
		DebugUILog("IAPProxyController: Atempt ot purchase " + productId + "...");
		if(!IsInitialized)
		{
			DebugUILog("IAPProxyController: Purchase is failed! IsInitialized is false ");
			return;
		}
		
		if(__purchaseInProcess)
		{
			DebugUILog("IAPProxyController: Purchase is failed! __purchaseInProcess == true ");
			return;
		}
		
		var fail = string.Empty;
		
		if(IsInitialized)
		{
			try
			{
				// Look up the Product Reference with the general product identifier and the Purchasing system's products collection.
				var product = m_StoreController.products.WithID(productId);
				// If the look up found a product for this device's store ...
				
				if(product != null && product.availableToPurchase)
				{
					DebugUILog("IAPProxyController: Purchasing product asychronously: " + productId);

					m_StoreController.InitiatePurchase(product);
					
					// Set only after InitiatePurchase returns; if it throws, the catch leaves the
					// flag false.
					__purchaseInProcess = true;
				}
				else
				{// Otherwise ...
					fail = "PurchaseFailureReason: Can not purchase product, either is not found or is not available for purchase.";
				}
			}
			catch(Exception e)
			{
				// For example, if the Purchase process is asynchronously in progress, StoreController will throw exception
				fail = "Exception during purchase:" + e.Message;
			}
		}
		else
		{
			fail = "InApp is not initialized.";
		}
		
		if(!string.IsNullOrEmpty(fail))
		{
			DebugUILog("IAPProxyController: Purchase is failed: Product: " + productId + "." + fail);
			if(Messenger.eventTable.ContainsKey(IAP.Message.ACTIONCOMPLETEMSG))
			{
				Messenger.Broadcast(IAP.Message.ACTIONCOMPLETEMSG, IAPAction.Purchase, productId, false, fail);
			}
			
			__purchaseInProcess = false;
		}
	}
	
#region IStoreListener
	/// <summary>
	/// Clears the in-flight flag, marks the product by its general ID and reports success.
	/// Returning Complete tells Unity Purchasing that the purchase needs no further delivery.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		DebugUILog("IAPProxyController: ProcessPurchase: PASS. Product: " + e.purchasedProduct.definition.id);
		
		__purchaseInProcess = false;
		
		SetProductBought(e.purchasedProduct.definition.id);

		if(Messenger.eventTable.ContainsKey(IAP.Message.ACTIONCOMPLETEMSG))
		{
			Messenger.Broadcast(IAP.Message.ACTIONCOMPLETEMSG, IAPAction.Purchase, e.purchasedProduct.definition.id, true, string.Empty);
		}
		
		// Return a flag indicating wither this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}
	
	
	/// <summary>
	/// Clears the in-flight flag so a new purchase can start, then reports the failure with the
	/// reason's text.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		__purchaseInProcess = false;
		
		DebugUILog(string.Format("IAPProxyController: OnPurchaseFailed: FAIL. Product: " + product.definition.storeSpecificId + ". PurchaseFailureReason: " + failureReason.ToString()));

		//здесь может быть ошибка покупки - но все равно покупка может быть успешной
		if(Messenger.eventTable.ContainsKey(IAP.Message.ACTIONCOMPLETEMSG))
		{
			Messenger.Broadcast(IAP.Message.ACTIONCOMPLETEMSG, IAPAction.Purchase, product.definition.id, false, failureReason.ToString());
		}
	}
#endregion IStoreListener
	
	/// <summary>
	/// Возвращает локализированная цена, в виде строки. Перед вызовом - убедиться, что IsInitialized == true
	/// </summary>
	public string GetProductLocalizedPrice(string productID)
	{
		// Returns an empty string, never null, whenever no price can be read: before
		// initialization, with no products, or for an unknown ID.
		if(!IsInitialized)
		{
			DebugUILog("IAPProxyController: GetProductLocalizedPrice: Product: " + productID + " : returned null ( IAP is not snitialized)");
			return string.Empty;
		}

		var products = GetAllInitilizedProducts();
		if(products != null && products.all.Length > 0)
		{
			// If the look up found a product for this device's store ...
			var product = products.WithID(productID);
			if(product != null)
			{
				DebugUILog("IAPProxyController: GetProductLocalizedPrice: Product: " + productID + " : " + product.metadata.localizedPriceString);
				return product.metadata.localizedPriceString;
			}
			
			// Otherwise ...
			DebugUILog("IAPProxyController: GetProductLocalizedPrice: Product: " + productID + " : is not found.");
		}
		
		// An unknown ID falls through to this log as well as an empty product list.
		DebugUILog("IAPProxyController: GetProductLocalizedPrice: Product: " + productID + " : no products.");
		
		return string.Empty;
	}

	/// <summary>
	/// Answers a product-data request with the current initialization state.
	/// </summary>
	private void OnRequestProductData()
	{
		Messenger.Broadcast(IAP.Message.REQPRODUCTCOMPLETEMSG, IsInitialized);
	}

	/// <summary>
	/// Reports through SHOWUIVIEWMSG whether a view was created; the active product ID changes only
	/// on success.
	/// </summary>
	private void OnCreateUIView(string activeProductId, GameObject parentUIView)
	{
		var result = false;
		if(CreateInAppUIView(activeProductId, parentUIView))
		{
			__activeProductId = activeProductId; 
			result = true;
		}
		
		Messenger.Broadcast(IAP.Message.SHOWUIVIEWMSG, result);
	}
	
	private void OnCloseUIView(bool refreshBoughtProducts)
	{
		CloseInAppUIView(refreshBoughtProducts);
	}
	
	/// <summary>
	/// Purchase buys the open view's product and ignores productId. PurchasePick buys productId.
	/// PurchaseAll buys the current bulk ID only when bulk purchase is enabled. Other values do
	/// nothing.
	/// </summary>
	public void OnAction(IAPAction cmd, string productId)
	{
		switch(cmd)
		{
		case IAPAction.Restore:
			RestoreProducts();
			break;
			
		case IAPAction.Purchase:
			PurchaseNCP(__activeProductId);
			break;
			
		case IAPAction.PurchasePick:
			PurchaseNCP(productId);
			break;
			
		case IAPAction.PurchaseAll:
			if(InAppProducts.instance.CanIapPurchaseAll)
			{
				PurchaseNCP(InAppProducts.instance.СurrentProductIdPurchaseAll);
			}
			break;
		}
	}
	
#region Mono
	
	/// <summary>
	/// Clears the purchase state, registers the Messenger handlers, applies the current remote
	/// settings at once, and reapplies them on each RemoteSettings update.
	/// </summary>
	protected override void DoAwake()
	{
		base.DoAwake();

		//reset state
		ResetState();

		Messenger.AddListener(IAP.Message.REQPRODUCTMSG, OnRequestProductData);
		Messenger.AddListener<string, GameObject>(IAP.Message.CREATEUIVIEWMSG, OnCreateUIView);
		Messenger.AddListener<bool>(IAP.Message.CLOSEUIVIEWMSG, OnCloseUIView);
		Messenger.AddListener<IAPAction, string>(IAP.Message.IAPACTIONMSG, OnAction);
		
		HandleRemoteUpdate();
		remoteUpdateHandler = new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
		
		RemoteSettings.Updated += remoteUpdateHandler;
	}
	
	/// <summary>
	/// Each listener is removed only if its message is still in the table, then the base teardown
	/// runs.
	/// </summary>
	protected override void DoDestroy()
	{
		if(remoteUpdateHandler != null)
		{
			RemoteSettings.Updated -= remoteUpdateHandler;
		}
		
		if(Messenger.eventTable.ContainsKey(IAP.Message.REQPRODUCTMSG))
		{
			Messenger.RemoveListener(IAP.Message.REQPRODUCTMSG, OnRequestProductData);
		}
		
		if(Messenger.eventTable.ContainsKey(IAP.Message.CREATEUIVIEWMSG))
		{
			Messenger.RemoveListener<string, GameObject>(IAP.Message.CREATEUIVIEWMSG, OnCreateUIView);
		}
		
		if(Messenger.eventTable.ContainsKey(IAP.Message.CLOSEUIVIEWMSG))
		{
			Messenger.RemoveListener<bool>(IAP.Message.CLOSEUIVIEWMSG, OnCloseUIView);
		}

		if(Messenger.eventTable.ContainsKey(IAP.Message.IAPACTIONMSG))
		{
			Messenger.RemoveListener<IAPAction, string>(IAP.Message.IAPACTIONMSG, OnAction);
		}
		
		base.DoDestroy();
	}

	RemoteSettings.UpdatedEventHandler remoteUpdateHandler;
	
#region REGISTER

	private void HandleRemoteUpdate()
	{
		InAppProducts.instance.UpdateRemoteTiers();
	}
#endregion REGISTER
#endregion Mono

#region COUNTRY CODE DETECT
	/// <summary>
	/// Splits on '_' and '@', drops empty pieces, and returns the second piece. Example:
	/// "IAPMetaInfod_FR@Europe/Paris;en" becomes [IAPMetaInfod, FR, Europe/Paris;en], which gives
	/// "FR". Fewer than two pieces gives an empty string.
	/// </summary>
	private string IAPMetaInfoToCodeCountry(string info)
	{
		char[] separator = {'_', '@', };
		var array = info.Split(separator, StringSplitOptions.RemoveEmptyEntries);
		if(array != null && array.Length >= 2)
		{
			//item[0] == "IAPMetaInfod"
			//item[1] == countryCode
			//item[2] == timeZoneCode
			//item[3] == languageCode
			return array[1];
		}
		
		return string.Empty;
	}
#endregion COUNTRY CODE DETECT

#region INTERFACE IN/OUT

	// value: {IAPMetaInfod_FR@Europe/Paris;en}
	public void ReceiveMageIAPMetaInfo(string info)//called in UNITY
	{
		// Empty input is ignored. The code is converted to MageAppCountryCode with UN passed as
		// the default, and setting CountryCode rereads the country's remote bulk product unless
		// the code is UN.
		if(!string.IsNullOrEmpty(info))
		{
			var countryCode = IAPMetaInfoToCodeCountry(info);
			Debug.Log(MgUnityExtension.AddTime("Received IAP info:") + info);
			
			InAppProducts.instance.CountryCode = MgUnityExtension.ConvertToEnum(countryCode, MageAppCountryCode.UN);
		}
	}
#endregion INTERFACE IN/OUT

#region UNITY EVENTS

	/// <summary>
	/// Registers the products listed by InAppProducts; Initialize returns early if the static
	/// references are already set.
	/// </summary>
	void Start()
	{
		Initialize(InAppProducts.instance.GetInAppProductIds());
	}
#endregion UNITY EVENTS

#region MAGE PROMO SUPPORT
	public MageAppUIViewMode iapUIViewMode
	{
		get
		{
			return _iapUIViewMode;
		}
	}
#endregion MAGE PROMO SUPPORT

#region code

	/// <summary>
	/// A non-None mode or a non-null instance means a view is open; CreateInAppUIView refuses a
	/// second view while either holds.
	/// </summary>
	MageAppUIViewMode _iapUIViewMode = MageAppUIViewMode.None;
	GameObject _iapUIViewInstance = null;
	
	/// <summary>
	/// Blocks CloseInAppUIView from running again until the delayed release finishes.
	/// </summary>
	private bool __isclosing = false;
	
	/// <summary>
	/// Returns false without creating anything when the app is the free version and the full
	/// version is installed (a full-version action is broadcast instead), when a view is already
	/// open, or when the prefab can't be loaded. The prefab path is picked by the current language,
	/// falling back to the default UI language key. On success, the view mode is ORed into
	/// AppState's flags and the product becomes active.
	/// </summary>
	private bool CreateInAppUIView(string productId, GameObject parentUIView)
	{
		var appSettings = AppSettings.instance;
		if(appSettings.appInfo.activeAppType == MageAppType.free && SysUtilsProxy.AppIsInstalled(appSettings.appInfo.GetFullVersionAppUrl()))
		{
			Messenger.Broadcast<FVTAction>("mg_fvtAction", FVTAction.CreateUIView);
			return false;
		}
		
		if(_iapUIViewInstance != null || _iapUIViewMode != MageAppUIViewMode.None)
			return false;
		
		//если нет листа - пробуем Английскую версию
		var uriForLang = AppSettings.instance.iap.uriPrefabs;
		var uriPrefab = uriForLang.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, 
		                                           			AppSettings.instance.ui.defaultLang);
		
		var prefab = Resources.Load(uriPrefab) as GameObject;
		if(prefab == null)
			return false;
		
		_iapUIViewInstance = GameObject.Instantiate(prefab);
		_iapUIViewMode = AppSettings.instance.iap.uiViewMode;
		
		//AppState
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _iapUIViewMode;
		
		_iapUIViewInstance.name = prefab.name;
		
		// Without a parent, the instance keeps its instantiated transform at the scene root. With
		// a parent, the local position and scale are copied from the prefab after reparenting.
		if(parentUIView)
		{
			_iapUIViewInstance.transform.parent = parentUIView.transform;
			_iapUIViewInstance.transform.localPosition = prefab.transform.localPosition;
			_iapUIViewInstance.transform.localScale = prefab.transform.localScale;
		}
		
		//Если создали UIView - продукт перетекает в активный, и мы пишем в него состояние покупки/восстановления
		__activeProductId = productId;
		
		return true;
	}

	/// <summary>
	/// Sends the before-close message, waits timeWaitBeforeClose, then destroys the view and sends
	/// the after-close message. This object is activated first because a coroutine can't be started
	/// on an inactive GameObject.
	/// </summary>
	private void CloseInAppUIView(bool refreshedPurchases)
	{
		if(__isclosing) return;
		__isclosing = true;

		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		Messenger.Broadcast<bool>(IAP.Message.BEFORECLOSEUIVIEWMSG, refreshedPurchases);
		
		var settings = AppSettings.instance.iap;
		
		if(settings.broadcastPMEvents)
		{
			PlayMakerFSM.BroadcastEvent("MG_IAP_BEFORE_CLOSE_UIVIEW");
		}
		
		StartCoroutine(
			MgCoroutineHelper.WaitThenCallback(settings.timeWaitBeforeClose,
			                                   () =>
			                                   {
					RealaseInAppUIView();
					
					Messenger.Broadcast<bool>(IAP.Message.AFTERCLOSEUIVIEWMSG, refreshedPurchases);
					
					if(settings.broadcastPMEvents)
					{
						PlayMakerFSM.BroadcastEvent("MG_IAP_CLOSE_UIVIEW");
					}
					
					__isclosing = false;
				}
				)
			);
	}
	
	/// <summary>
	/// Clears this view's flag bits from AppState and destroys the instance. Example: flags A|B
	/// with view mode B leave A. Returns true only when no view mode was set, meaning no view was
	/// open.
	/// </summary>
	public bool RealaseInAppUIView()
	{
		//Reset state
		ResetState();
		
		//AppState
		var appState = GlobalSingletonBehaviour<AppState>.instance;
		appState.uiViewMode &= ~(_iapUIViewMode);
		//need Restart flag state after AppState.uiViewMode state
		var shouldRestart = _iapUIViewMode == MageAppUIViewMode.None;
		
		_iapUIViewMode = MageAppUIViewMode.None;

		if(_iapUIViewInstance != null)
		{
			Destroy(_iapUIViewInstance);
			_iapUIViewInstance = null;
		}
		
		return shouldRestart;
	}
#endregion code

	//Log

	static void DebugUILog(string s)
	{
	}
}

/// <summary>
/// Message names shared by this controller and the Messenger listeners it talks to.
/// </summary>
public static class IAP
{
	public static class Message
	{
		public const string REQPRODUCTMSG = "mg_iapReqProduct";
		public const string REQPRODUCTCOMPLETEMSG = "mg_iapReqProductComplete";
		public const string IDLERESTOREDMSG = "mg_iapIdleRestored";
		public const string CREATEUIVIEWMSG = "mg_iapCreateUIView";
		public const string SHOWUIVIEWMSG = "mg_iapShowUIView";
		public const string BEFORECLOSEUIVIEWMSG = "mg_iapUIViewBeforeClose";
		public const string AFTERCLOSEUIVIEWMSG = "mg_iapUIViewAfterClose";
		public const string CLOSEUIVIEWMSG = "mg_iapCloseUIView";
		public const string IAPACTIONMSG = "mg_iapAction";
		public const string ACTIONCOMPLETEMSG = "mg_iapActionComplete";
	}
}

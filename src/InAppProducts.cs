/*
 * A ScriptableObject loaded once from Resources that holds the product list and the bulk
 * ("purchase all") settings, and tracks which products are bought. On first access it builds an ID
 * lookup and restores bought state from MgLocalPrefs or from older PlayerPrefs keys. Bought flags
 * are not serialized; each purchase stores 1 under the product's ID in MgLocalPrefs. Buying a bulk
 * ID marks every single product bought. The current bulk ID defaults to the first segment ID, and
 * remote settings may switch it, using the per-country key first and then the global key.
 */
using UnityEngine;
using FullInspector;
using System;
using System.Collections.Generic;

//
//Создает и управляет đåęëŕěíűěè приложениями для приложения.
//Сингелтон.
//
public class InAppProducts : FullInspector.BaseScriptableObject<FullInspector.FullSerializerSerializer>
{
	/// <summary>
	/// isBought is runtime-only and is rebuilt from the stored prefs on load.
	/// </summary>
	[Serializable]
	protected class ProductInfo
	{
		public string productId; //ид продукта в AppleTunes и GooglePlay, который мы браузим в приложине, AppleTunes или GooglePlay
		
		[InspectorTooltip("Если isFree, ТО ПРОДУКТ НЕ РЕГИСТРИРУЕМ в iTunesConnect или GooglePlay!")]
		public bool isFree; //free
		
		[NonSerialized]
		[InspectorHidePrimary]
		public bool isBought; //inApp -> True - куплен
	}

	private const string assetName = "InAppProducts"; //имя объекта на сцене
	private const string subPath = "Settings/";
	private static InAppProducts _instance = null; //инстанция
	#region REGISTER
	/// <summary>
	/// Extra capacity reserved in GetInAppProductIds' list beyond the number of single products.
	/// </summary>
	private const int countTier = 8;
	public const string purchaseAllRemoteKey = "android_rennovia_iap_purchaseAll";

	private Dictionary<string, ProductInfo> _productsDic = null;
	#endregion

	/// <summary>
	/// Loads the asset for the active platform and fills the caches on first access; later calls
	/// reuse it.
	/// </summary>
	public static InAppProducts instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = MgUnityHelper.CreateFromResources<InAppProducts>(subPath, PrjSettings.GetAssetNameToActivePlatform(assetName));
				_instance._InitCache();
			}

			return _instance;
		}
	}

	[Obsolete("use InAppProducts.instance")]
	public static InAppProducts Instance
	{
		get
		{
			return instance;
		}
	}

#region Products Lists

	[InspectorOrder(2.0)]
	[InspectorComment(CommentType.Warning, "Оптовая покупка через InApp")]
	[SerializeField]
	[ShowInInspector]
	private bool _canIapPurchaseAll = false;

	[InspectorOrder(1)]
	[InspectorMargin(20)]
	[SerializeField]
	[ShowInInspector]
	[InspectorHeader("Список единичных продуктов")]
	private List<ProductInfo> _products = new List<ProductInfo>();

	[InspectorOrder(2.5)]
	[InspectorMargin(20)]
	[InspectorHeader("ProductIds цен оптововых покупок (купить все) для сегментов")]
	[SerializeField]
	[ShowInInspector]
	[InspectorShowIf("_canIapPurchaseAll")]
	private List<string> _productIdsPurchaseAllBySegment  = new List<string>();

	public bool CanIapPurchaseAll
	{
		get
		{
			return _canIapPurchaseAll;
		}
	}

	public List<string> ProductIdsPurchaseAllBySegment
	{
		get
		{
			// Returns a copy, so callers can't change the configured list.
			return new List<string>(_productIdsPurchaseAllBySegment);
		}
	}

	private string _currentProductIdPurchaseAll = string.Empty;
	/// <summary>
	/// The getter falls back to the first segment ID while unset. The setter ignores empty values
	/// and IDs missing from the segment list, so the value is either empty or a listed ID.
	/// </summary>
	public string СurrentProductIdPurchaseAll
	{
		get
		{
			if(String.IsNullOrEmpty(_currentProductIdPurchaseAll))
			{
				if(_productIdsPurchaseAllBySegment != null && _productIdsPurchaseAllBySegment.Count >= 1)
				{
					_currentProductIdPurchaseAll = _productIdsPurchaseAllBySegment[0];
				}
			}
		
			return _currentProductIdPurchaseAll;
		}
		set
		{
			if(string.IsNullOrEmpty(value) || _productIdsPurchaseAllBySegment == null)
				return;
			
			if(_productIdsPurchaseAllBySegment.Contains(value))
			{
				_currentProductIdPurchaseAll = value;
			}
		}
	}
#endregion
#region INITIALIZE
	/// <summary>
	/// Dictionary.Add throws on a repeated productId, so product IDs in the list must be unique.
	/// </summary>
	void _InitCache()
	{
		//инициализуем кэш всех продуктов
		var count = _products.Count;
		_productsDic = new Dictionary<string, ProductInfo>(count);
		//инициализуем кэш по продуктам (созданным для продуктов в iTunesConnect)
		for(int i = 0; i < count; i++)
		{
			_productsDic.Add(_products[i].productId, _products[i]);
		}

		if(_canIapPurchaseAll)
		{
			if(_productIdsPurchaseAllBySegment != null && _productIdsPurchaseAllBySegment.Count >= 1)
			{
				_currentProductIdPurchaseAll = _productIdsPurchaseAllBySegment[0]; //по умолчанию
			}
		}

		_GetProductsFromLocalCache();
	}

	/// <summary>
	/// A stored bulk ID wins: the first bulk ID with a positive value (MgLocalPrefs first, then
	/// PlayerPrefs) marks everything bought and ends the scan. Otherwise each single product with a
	/// positive value in either store is collected once and then marked.
	/// </summary>
	void _GetProductsFromLocalCache()
	{
		var ids = new List<string>();
		var localPrefs = MgLocalPrefs.instance;
		var value = 0;
	
		//1: purchase all
		if(_canIapPurchaseAll && _productIdsPurchaseAllBySegment != null)
		{
			foreach(var id in _productIdsPurchaseAllBySegment)
			{
				if(string.IsNullOrEmpty(id))
					continue;

				value = 0;

				//MgLocalPrefs.instance first
				if(localPrefs.HasKey(id) && localPrefs.GetInt(id, ref value) && value > 0)
				{
					ids.Add(id);
					
					UpdateBoughtProducts(ids);
					ids.Clear();
					
					return;
				}

				//than to compatible old style
				if(PlayerPrefs.HasKey(id) && PlayerPrefs.GetInt(id, 0) > 0)
				{
					ids.Add(id);
					
					UpdateBoughtProducts(ids);
					ids.Clear();

					return;
				}
			}
		}

		//2: single purchases
		if(_products == null)
			return;
		
		foreach(var product in _products)
		{
			if(string.IsNullOrEmpty(product.productId))
				continue;
			
			//MgLocalPrefs.instance
			if(localPrefs.HasKey(product.productId))
			{
				value = 0;
				
				if(localPrefs.GetInt(product.productId, ref value) && value > 0)
				{
					ids.Add(product.productId);
				}

			}
			
			//than to compatible old style
			if(PlayerPrefs.HasKey(product.productId) && PlayerPrefs.GetInt(product.productId) > 0)
			{
				if(!ids.Contains(product.productId))
				{
					ids.Add(product.productId);
				}
			}
		}

		UpdateBoughtProducts(ids);
		ids.Clear();
	}
#endregion

#region PUBLIC METHODS

	/// <summary>
	/// Paid builds unlock everything. Empty or unknown IDs stay locked. Known IDs unlock when they
	/// are free or bought.
	/// </summary>
	public bool GetUnlock(string productId)
	{
		//в случае платной версии, инап недоступен по условию
		if(AppSettings.instance.appInfo.activeAppType == MageAppType.paid)
			return true;
		
		if(string.IsNullOrEmpty(productId)) //если нет соответствующиго ид - нет лока
			return false;
		
		ProductInfo ret;
		
		if(_productsDic.TryGetValue(productId, out ret))
		{
			return ret.isFree || ret.isBought;
		}
		
		return false;
	}

	public string GetLocalizedPrice(string productId)
	{
		return IAPProxyController.instance.GetProductLocalizedPrice(productId);
	}

	public bool IsProductIdBySegment(string productId)
	{
		if(!_canIapPurchaseAll)
			return false;

		if(_productIdsPurchaseAllBySegment == null || string.IsNullOrEmpty(productId))
			return false;

		return _productIdsPurchaseAllBySegment.Contains(productId);
	}
#endregion

#region To other systems

	private List<string> __iapProductIds;
	/// <summary>
	/// Filled once: bulk IDs (deduplicated, when bulk purchase is enabled), then non-free single
	/// IDs. Each call returns a copy. Because the list is filled only while empty, later setting
	/// changes are not picked up.
	/// </summary>
	public List<string> GetInAppProductIds()
	{
		if(__iapProductIds == null) 
		{
			 __iapProductIds = new List<string>(_products.Count + countTier);
		}
		
		//assign 
		if(__iapProductIds.Count < 1) 
		{
			if(_canIapPurchaseAll && _productIdsPurchaseAllBySegment != null)
			{
				foreach(var id in _productIdsPurchaseAllBySegment)
				{
					if(!string.IsNullOrEmpty(id) && !__iapProductIds.Contains(id))
					{
						__iapProductIds.Add(id);
					}
				}
			}
			
			if(_products != null)
			{
				foreach(var product in _products)
				{
					if(!product.isFree)
					{
						__iapProductIds.Add(product.productId);
					}
				}
			}
		}
		
		return new List<string>(__iapProductIds);
	}
#endregion

	public int GetCountBoughtProducts()
	{
		var count = 0;
		for(var i=0; i < _products.Count; i++)
		{
			if(_products[i].isBought)
			{
				count++;
			}
		}
		
		return count;
	}

#region code inApp
	/// <summary>
	/// A bulk ID marks all single products bought and stores only the bulk key. Any other ID must
	/// be in the lookup, or nothing happens. Each write saves prefs immediately.
	/// </summary>
	public void UpdateBoughtProduct(string productId)
	{
		if(_products == null)
			return;

		if(_canIapPurchaseAll && _productIdsPurchaseAllBySegment != null && _productIdsPurchaseAllBySegment.Contains(productId))
		{
			for(var i = 0; i < _products.Count; i++)
			{
				_products[i].isBought = true;
			}
			
			MgLocalPrefs.instance.SetInt(productId, 1);
			MgLocalPrefs.instance.Save(true);

			return;
		}
		
		ProductInfo ret;
		
		if(_productsDic.TryGetValue(productId, out ret))
		{
			ret.isBought = true;

			MgLocalPrefs.instance.SetInt(ret.productId, 1);
			MgLocalPrefs.instance.Save(true);
		}
	}

	/// <summary>
	/// If the list contains a bulk ID, the first one in segment order goes through
	/// UpdateBoughtProduct and the rest of the list is ignored. Otherwise matching single products
	/// are marked, and prefs are saved once at the end.
	/// </summary>
	public void UpdateBoughtProducts(List<string> productIds)
	{
		if(_products == null)
			return;

		if(_canIapPurchaseAll && _productIdsPurchaseAllBySegment != null)
		{
			foreach(var id in _productIdsPurchaseAllBySegment)
			{
				var key = id;
				if(productIds.Exists(p => p == key))
				{
					UpdateBoughtProduct(key);
					return;
				}
			}
		}

		foreach(var product in _products)
		{
			var key = product.productId;
			if(productIds.Exists(p => p == key))
			{
				product.isBought = true;
				
				MgLocalPrefs.instance.SetInt(product.productId, 1);
			}
		}

		MgLocalPrefs.instance.Save(true);
	}
#endregion

#region REGISTER

	private MageAppCountryCode _countryCode;
	/// <summary>
	/// Setting any code other than UN tries the country-specific remote key at once.
	/// </summary>
	public MageAppCountryCode CountryCode
	{
		get 
		{
			return _countryCode;
		}
		set 
		{
			_countryCode = value;
			if(_countryCode != MageAppCountryCode.UN)
			{
				CountryCodeUpdate();
			}
		}

	}
	
	/// <summary>
	/// Builds the key from the base key, '_' and the country code's string. If the key exists, its
	/// value goes through the setter, which drops IDs outside the segment list.
	/// </summary>
	private bool CountryCodeUpdate()
	{
		var countryCodeKey = purchaseAllRemoteKey + "_" + _countryCode.ConvertToString();
		if(RemoteSettings.HasKey(countryCodeKey))
		{
			СurrentProductIdPurchaseAll = RemoteSettings.GetString(countryCodeKey, string.Empty);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The country-specific key takes precedence over the base key. Returns false when neither
	/// exists, which leaves the current bulk ID unchanged.
	/// </summary>
	public bool UpdateRemoteTiers()
	{
		if(string.IsNullOrEmpty(purchaseAllRemoteKey))
			return false;
		
		if(CountryCodeUpdate())
			return true;

		if(RemoteSettings.HasKey(purchaseAllRemoteKey))
		{
			instance.СurrentProductIdPurchaseAll = RemoteSettings.GetString(purchaseAllRemoteKey, string.Empty);
			return true;
		}
		
		return false;
	}
#endregion REGISTER

	[InspectorDivider]
	[InspectorTooltip("Мин. свободное место(Mb) на устройстве, необходимое для запуска диалога встроеных покупок!")]
	[InspectorOrder(3.0)]
	[InspectorMargin(12)]
	public int minFreeSpace = 15;
}

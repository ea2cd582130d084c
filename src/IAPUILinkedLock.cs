/*
 * Removes a lock object once its product is unlocked, either by asking the store on Awake and
 * OnEnable or by reacting to unlock-complete messages. With productId set, the message must carry
 * the same id; with it empty, the message's button object must equal lockButton.
 */
using UnityEngine;
using DG.Tweening;

public class IAPUILinkedLock : MonoBehaviour
{
  public GameObject lockButton;
  public string productId;

  private bool __unlockProduct;

  /// <summary>
  /// Extinguish pressed lockButton widget
  /// </summary>
  /// <param name="p_lockButton">Pressed lockButton widget</param>
  private void DoUnlockProductComplete(string p_productId, GameObject p_lockButton)
  {
    if (__unlockProduct) return;

    // A set productId takes priority, lockButton is compared only when productId is empty, and
    // nothing happens if both are unset.
    if (!string.IsNullOrEmpty(productId))
    {
      if (productId == p_productId)
        Destroy(gameObject);
    }
    else if (lockButton != null)
    {
      if (lockButton == p_lockButton)
        Destroy(gameObject);
    }
  }

  private void DoCheckUnlockProduct()
  {
    // An empty productId skips the store check and leaves removal to unlock-complete messages.
    if (__unlockProduct) return;

    if (!string.IsNullOrEmpty(productId))
    {
      __unlockProduct = InAppProducts.instance.GetUnlock(productId);

      if (__unlockProduct && gameObject != null)
      {
        gameObject.SetActive(false);
        Destroy(gameObject);
      }
    }
  }

  private void Awake()
  {
    Messenger.AddListener<string, GameObject>("mg_iapUnlockProductComplete", DoUnlockProductComplete);

    DoCheckUnlockProduct();
  }

  private void OnEnable()
  {
    DoCheckUnlockProduct();
  }

  private void OnDestroy()
  {
    if (Messenger.eventTable.ContainsKey("mg_iapUnlockProductComplete"))
      Messenger.RemoveListener<string, GameObject>("mg_iapUnlockProductComplete", DoUnlockProductComplete);
  }
}

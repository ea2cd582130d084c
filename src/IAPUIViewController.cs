/*
 * Runs the in-app purchase view through its life by trading messenger broadcasts with the store
 * layer and the IAP buttons. Start shows a connecting message, auto-closes when there is no
 * network or too little disk space, and otherwise requests products; the request result either
 * enables purchase buttons or auto-closes. Button commands come in through OnUICommand and become
 * one mg_iapAction at a time in DoAction. The matching completion clears the busy flag and either
 * closes the view or shows the error and re-enables the buttons. Closing disables every button,
 * shows the updating message and, after a delay, broadcasts mg_iapCloseUIView with _didRefreshing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Object = UnityEngine.Object;


[DisallowMultipleComponent]
public class IAPUIViewController : MonoBehaviour
{
  public GameObject textIAPMessage;

  /// <summary>
  /// Per-language message tables. Indexes used below: 0 connecting, 1 cannot connect, 2 low disk
  /// space, 3 please wait, 4 purchase canceled, 5 updating purchases.
  /// </summary>
  [NonSerialized]
  private Dictionary<MageAppUILang, string[]> _textMessages = new Dictionary<MageAppUILang, string[]>
  {
    {
      MageAppUILang.ru, new[]
      {
        "Подключение к Google Play!\r\nПожалуйста, подождите...",
        "Не удается подключиться к Google Play!\r\nУбедитесь, что Ваше сетевое соединение активно,\r\nи повторите попытку",
        "На устройстве недостаточно\r\nсвободного места для загрузки\r\nинформации о IN-APP PURCHASES!",
        "Пожалуйста, подождите...",
        "ПОКУПКА ПРЕРВАНА! ",
        "Обновление покупок...",
      }
    },
    {
      MageAppUILang.en, new[]
      {
        "Connecting to Google Play!\r\nPlease wait...",
        "Cannot connect to Google Play!\r\nPlease check your internet connection\r\nand try again!",
        "THE DEVICE DOES NOT HAVE\r\nENOUGH FREE SPACE FOR DOWNLOADING\r\nIN-APP PURCHASES INFORMATION!",
        "Please wait...",
        "PURCHASES CANCELED! ",
        "Updating purchases...",
      }
    },
  };

  private TextMesh _text;
  private string[] _curTextMessages;
  private bool _didOpen;
  /// <summary>
  /// True while a product request or an action waits for its completion message; while set, every
  /// command except Close is refused.
  /// </summary>
  private bool _inProcess;
  private bool _didRefreshing;

  /// <summary>
  /// Clears the text first, so an out-of-range id such as -1 leaves it empty; without a TextMesh
  /// nothing changes.
  /// </summary>
  void UpdateTextMessage(int textMessageId)
  {
    if (_text)
    {
      _text.text = string.Empty;

      if (textMessageId >= 0 && textMessageId < _curTextMessages.Length)
        _text.text = _curTextMessages[textMessageId];
    }
  }

  /// <summary>
  /// Shows a message, disables all five command kinds including Close, then calls DoClose after
  /// waitTime. DoClose adds its own wait of 5, so AutoClose(1, 5f) reaches the close broadcast
  /// after 5 plus 5.
  /// </summary>
  void AutoClose(int textMessageId = 1, float waitTime = 3f)
  {
    UpdateTextMessage(textMessageId);

    Messenger.Broadcast("mg_iapUICmdCanExecute",
      new List<IAPAction>
        {
          IAPAction.Purchase,
          IAPAction.PurchaseAll,
          IAPAction.PurchaseFull,
          IAPAction.Restore,
          IAPAction.Close
        },
      false
    );

    StartCoroutine(MgCoroutineHelper.WaitThenCallback(waitTime, () =>
    {
      DoClose();
    }));
  }

  void OnRequestProductComplete(bool didSucceed)
  {
    _inProcess = false;
    // _didOpen gates DoAction, so actions run only after a successful product request.
    _didOpen = didSucceed;

    if (didSucceed)
    {
      if (_text)
        _text.text = string.Empty;

      // PurchasePick is not in this list, so buttons with that action keep their own canExecute.
      Messenger.Broadcast("mg_iapUICmdCanExecute",
        new List<IAPAction>
        {
          IAPAction.Purchase,
          IAPAction.PurchaseAll,
          IAPAction.Restore,
        },
        true
      );
    }
    else
    {
      // Counts failed product requests in PlayerPrefs, which persist between runs. The event is
      // sent only when the counter goes from 0 to 1; later failures are only stored.
      int lFailed = PlayerPrefs.GetInt("rennovia_iap_requestfailed", 0) + 1;
      PlayerPrefs.SetInt("rennovia_iap_requestfailed", lFailed);
      PlayerPrefs.Save();

      if (lFailed == 1)
      {
        Analytics.CustomEvent("rennovia.iap.RequestFailed",
          new Dictionary<string, object>
            {
              { "count_failed", lFailed },
            }
        );
      }

      AutoClose(1, 5f);
    }
  }

  void OnActionComplete(IAPAction action,
    string productId,
    bool didSucceed,
    string error)
  {
    switch (action)
    {
      // A restore closes the view whether or not it succeeded and marks the result as refreshed.
      case IAPAction.Restore:
        _inProcess = false;
        _didRefreshing = true;

        if (_text)
          _text.text = string.Empty;

        DoClose();

        break;
      case IAPAction.Purchase:
      case IAPAction.PurchaseAll:
      case IAPAction.PurchasePick:
        _inProcess = false;

        if (didSucceed)
        {
          _didRefreshing = true;

          if (_text)
            _text.text = string.Empty;

          int lFailed = PlayerPrefs.GetInt("rennovia_iap_requestfailed", 0);

          // A purchase after earlier request failures is reported once per install; the
          // rennovia_iap_sendrequestfailed flag blocks any repeat.
          if (lFailed > 0)
          {
            int lSendFailed = PlayerPrefs.GetInt("rennovia_iap_sendrequestfailed", 0);

            if (lSendFailed == 0)
            {
              PlayerPrefs.SetInt("rennovia_iap_sendrequestfailed", 1);
              PlayerPrefs.Save();

              Analytics.CustomEvent("rennovia.iap.BuyAfterFailed",
                new Dictionary<string, object>
                  {
                    { "count_failed", lFailed },
                  }
                );
            }
          }

          DoClose();
        }
        else
        {
          // Shows message 4 with the error on a new line and re-enables all commands so the user
          // can retry or close. mg_iapUIPurchaseComplete with false lets auto-purchase components
          // react.
          UpdateTextMessage(4);

          if (_text)
            _text.text += "\r\n" + error;

          Messenger.Broadcast("mg_iapUICmdCanExecute",
            new List<IAPAction>
            {
              IAPAction.Purchase,
              IAPAction.PurchaseAll,
              IAPAction.PurchaseFull,
              IAPAction.Restore,
              IAPAction.Close
            },
            true
          );

          Messenger.Broadcast("mg_iapUIPurchaseComplete", productId, false);
        }
        break;
    }
  }

  void OnUICommand(IAPAction action,
    string productId)
  {
    // While busy, every command except Close is dropped, not queued.
    if (_inProcess && action != IAPAction.Close) return;

    switch (action)
    {
      case IAPAction.Close:
        DoClose();
        break;
      case IAPAction.Restore:
      case IAPAction.Purchase:
      case IAPAction.PurchaseAll:
      case IAPAction.PurchasePick:
        DoAction(action, productId);
        break;
      default:
        // Any other action, PurchaseFull included, is logged and ignored.
        Debug.LogError("IAPUIViewController:OnUICommandAction: not supported command: ".AddTime() + action);
        break;
    }
  }

  private bool _isClosing;

  void DoClose()
  {
    // _isClosing lets the close sequence run once and also makes DoAction refuse new actions.
    if (_isClosing) return;

    _isClosing = true;

    UpdateTextMessage(5);

    Messenger.Broadcast("mg_iapUICmdCanExecute",
      new List<IAPAction>
      {
        IAPAction.Purchase,
        IAPAction.PurchaseAll,
        IAPAction.PurchaseFull,
        IAPAction.Restore,
        IAPAction.Close
      },
      false
    );

    StartCoroutine(MgCoroutineHelper.WaitThenCallback(5, () =>
    {
      // The close broadcast is sent only when a listener exists for it.
      if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView"))
        Messenger.Broadcast("mg_iapCloseUIView", _didRefreshing);
    }));
  }

  void DoAction(IAPAction action, 
    string productId)
  {
    if (!_didOpen
      || _inProcess
      || _isClosing
      )
      return;

    _inProcess = true;

    UpdateTextMessage(3);

    // Close is left out, so it stays usable while the action is pending.
    Messenger.Broadcast("mg_iapUICmdCanExecute",
        new List<IAPAction>
        {
          IAPAction.Purchase,
          IAPAction.PurchaseAll,
          IAPAction.PurchaseFull,
          IAPAction.Restore
        },
        false
      );

    Messenger.Broadcast("mg_iapAction", action, productId);
  }

  void Awake()
  {
    Messenger.AddListener<bool>("mg_iapReqProductComplete", OnRequestProductComplete);

    Messenger.AddListener<IAPAction,
      string,
      bool,
      string>
    (
      "mg_iapActionComplete",
      OnActionComplete
    );

    Messenger.AddListener<IAPAction, string>("mg_iapUICommand", OnUICommand);

    // Falls back to a child named TextIAPMessage; without a TextMesh on it, message updates are
    // skipped.
    if (textIAPMessage == null)
      textIAPMessage = gameObject.FindChild("TextIAPMessage");

    if (textIAPMessage)
      _text = textIAPMessage.GetComponent<TextMesh>();

    // The table is looked up by the current language, with the configured default language passed
    // as the fallback key.
    _curTextMessages = _textMessages.SafeGetByDefKey(AppState.instance.currentLang, AppSettings.instance.ui.defaultLang);
  }

  void Start()
  {
    UpdateTextMessage(0);

    _didRefreshing = false;
    _inProcess = false;
    _isClosing = false;

    // No network shows message 1 and closes after 3; too little free space shows message 2 and
    // closes after 5.
    if (Application.internetReachability == NetworkReachability.NotReachable)
    {
      AutoClose(1, 3f);
      return;
    }

    if (SysUtilsProxy.freeDiskSpace < InAppProducts.instance.minFreeSpace)
    {
      AutoClose(2, 5f);
      return;
    }

    Messenger.Broadcast("mg_iapUICmdCanExecute",
      new List<IAPAction>
      {
        IAPAction.PurchaseFull,
        IAPAction.Close
      },
      true
    );

    // Stays busy until mg_iapReqProductComplete arrives; only PurchaseFull and Close were enabled
    // just above, so only those work in the meantime.
    _inProcess = true;
    _didOpen = false;
    Messenger.Broadcast("mg_iapReqProduct");
  }

  void OnDestroy()
  {
    if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete"))
      Messenger.RemoveListener<bool>("mg_iapReqProductComplete", OnRequestProductComplete);

    if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
      Messenger.RemoveListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);

    if (Messenger.eventTable.ContainsKey("mg_iapUICommand"))
      Messenger.RemoveListener<IAPAction, string>("mg_iapUICommand", OnUICommand);
  }
}

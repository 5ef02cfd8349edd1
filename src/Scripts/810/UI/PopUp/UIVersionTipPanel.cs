using UnityEngine;
using UnityEngine.UI;

public class UIVersionTipPanel : MonoBehaviour {

    /// <summary> 版本分享链接的Title </summary>
    [SerializeField]
    private Text m_Text_Version;
    /// <summary> 跳转链接的按钮 </summary>
    [SerializeField]
    private Button LoadBtn;    // Use this for initialization
    void Start () {
        // The button is wired once in Start.
        LoadBtn.onClick.AddListener(LoadUpdata);
	}    /// <summary>
         /// 显示信息和链接
         /// </summary>
    public void ShowPanel(string data)
    {
        // A CanvasGroup must be on the same object.
        CanvasGroup _canavs = GetComponent<CanvasGroup>();
        _canavs.alpha = 1;
        _canavs.interactable = true;
        _canavs.blocksRaycasts = true;
        // This appends rather than replaces, so each call adds data after the text already shown.
        m_Text_Version.text += " " + data;

    }
    /// <summary>
    /// 跳转分享链接
    /// </summary>
    void LoadUpdata()
    {
        // The share URL is read from the SDK manager at click time.
        Application.OpenURL(P_Yodo1SDKManager.GetInstance().ShareUrl);
    }
}

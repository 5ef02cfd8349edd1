// Stand-in for I2 Localization (I2.Loc), the localization package: the Localize component. It shows the
// translation of its term in the UnityEngine.UI.Text on its GameObject, with the parameters of a
// LocalizationParamsManager there, and again whenever the language changes. A missing term leaves the text as it is.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize(true);
        }

        // Force: localize even while the component is disabled or its object inactive.
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || gameObject == null || !gameObject.activeInHierarchy)) return;
            if (string.IsNullOrEmpty(mTerm)) return;
            string translation = LocalizationManager.GetTermTranslation(mTerm, true, 0, true, true, gameObject, null);
            if (translation == null) return;
            Text text = GetComponent<Text>();
            if (text != null) text.text = translation;
        }

        void OnEnable()
        {
            OnLocalize();
        }
    }
}

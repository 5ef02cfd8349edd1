// Stand-in for I2 Localization (I2.Loc), the localization package: LocalizationParamsManager keeps named parameter
// values; the Localize component on the same GameObject puts them in place of {[NAME]} in its translation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
    {
        [Serializable]
        public struct ParamValue
        {
            public string Name;
            public string Value;
        }

        [SerializeField]
        public List<ParamValue> _Params = new List<ParamValue>();

        public string GetParameterValue(string ParamName)
        {
            foreach (ParamValue p in _Params)
                if (p.Name == ParamName) return p.Value;
            return null;
        }

        // localize: show the text again with the new value.
        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            bool found = false;
            for (int i = 0; i < _Params.Count; i++)
            {
                if (_Params[i].Name != ParamName) continue;
                LocalizationParamsManager.ParamValue p = _Params[i];
                p.Value = ParamValue;
                _Params[i] = p;
                found = true;
                break;
            }
            if (!found) _Params.Add(new LocalizationParamsManager.ParamValue { Name = ParamName, Value = ParamValue });
            if (!localize) return;
            Localize loc = GetComponent<Localize>();
            if (loc != null) loc.OnLocalize();
        }
    }
}

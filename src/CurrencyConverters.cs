/*
 * Holds the editable list of currency converters and the index of the selected one, and builds
 * numbered labels from their ids.
 */
using System.Collections.Generic;

[System.Serializable]
public class CurrencyConverters {

    [UnityEngine.SerializeField]
    List<CurrencyConverter> converters = new List<CurrencyConverter>();
    [UnityEngine.SerializeField]
    int selectedConverter;

    string[] converterNames;

    public List<CurrencyConverter> Converters {
        get { return this.converters; }
    }

    public int SelectedConverter {
        get { return this.selectedConverter; }
        set { this.selectedConverter = value; }
    }

    public string[] ConverterNames {
        get {
            // The label array is kept between calls and reallocated only when the converter count
            // changes, but every get rewrites each entry, so all callers share one array. Ids a
            // and b give "1) a" and "2) b".
            if (converterNames == null || converterNames.Length != converters.Count) {
                converterNames = new string[converters.Count];
            }

            for (int i = 0; i < converters.Count; i++) {
                converterNames[i] = (i + 1) + ") " + converters[i].Id;
            }

            return converterNames;
        }
    }
}

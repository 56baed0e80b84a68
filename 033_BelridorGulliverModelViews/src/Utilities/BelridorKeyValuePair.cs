/*
 * Mutable key/value pair for data binding that raises PropertyChanged whenever either part is
 * assigned, even when the new value equals the old one.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews.Utilities;

public class BelridorKeyValuePair<TKey, TValue> : INotifyPropertyChanged
{
    private TKey key;
    private TValue value;

    public BelridorKeyValuePair()
    {
        this.key = default(TKey);
        this.value = default(TValue);
    }

    public BelridorKeyValuePair(TKey pairKey, TValue pairValue)
    {
        this.key = pairKey;
        this.value = pairValue;
    }

    public TKey Key {
        get {
            return key;
        }
        set {
            key = value;
            OnPropertyChanged(nameof(Key));
        }
    }

    public TValue Value {
        get {
            // Getters have no implicit parameter, so this returns the field.
            return value;
        }
        set {
            // Inside a setter `value` is the incoming argument, so the field named value must be
            // reached through this.
            this.value = value;
            OnPropertyChanged(nameof(Value));
        }
    }

    private void OnPropertyChanged(string p)
    {
        if (PropertyChanged != null) {
            PropertyChanged(this, new PropertyChangedEventArgs(p));
        }
    }
    public event PropertyChangedEventHandler PropertyChanged;
}

using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

/// <summary>
/// The index sent with each event is the key's position when enumerating Keys.
/// </summary>
public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
{
    #region Public Events

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Public Methods

    /// <summary>
    /// A duplicate key makes base.Add throw. The exception is swallowed and no event is raised.
    /// </summary>
    public new void Add(TKey key, TValue value)
    {
        try
        {
            base.Add(key, value);
            if (!TryGetValue(key, out TValue tempValue))
                return;
            int index = IndexOf(Keys, key);
            OnPropertyChanged("Count");
            OnPropertyChanged("Values");
            OnCollectionChanged(NotifyCollectionChangedAction.Add, value, index);

        }
        catch (System.Exception)
        {

        }
    }

    /// <summary>
    /// Index and value are read before removal so the event reports where the item was; the
    /// events are raised after it. A missing key does nothing.
    /// </summary>
    public new void Remove(TKey key)
    {
        if (!TryGetValue(key, out TValue value))
            return;
        int index = IndexOf(Keys, key);
        base.Remove(key);
        OnPropertyChanged("Count");
        OnPropertyChanged("Values");
        OnCollectionChanged(NotifyCollectionChangedAction.Remove, value, index);
    }

    /// <summary>
    /// Reset carries no item, so listeners must reread the whole collection.
    /// </summary>
    public new void Clear()
    {
        base.Clear();
        OnCollectionChanged(NotifyCollectionChangedAction.Reset, null);
    }

    #endregion Public Methods

    #region Protected Methods

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChanged?.Invoke(this, e);
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        CollectionChanged?.Invoke(this, e);
    }

    #endregion Protected Methods

    #region Private Methods

    private void OnPropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, object item)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item));
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
    }

    /// <summary>
    /// Linear scan, so every add or remove costs O(n). Returns -1 when the key is absent.
    /// </summary>
    private int IndexOf(KeyCollection keys, TKey key)
    {
        int index = 0;
        foreach (TKey item in keys)
        {
            if (Equals(item, key))
                return index;
            index++;
        }
        return -1;
    }

    #endregion Private Methods
}

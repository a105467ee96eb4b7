/*
 * Keeps one MultiHandlerItem per key in a Hashtable and forwards value, mixed-state and handler
 * calls to that item. Only InitValue creates entries, so it must run for a key before SetValue,
 * SetMixed, IsModified, AddHandler, RemoveHandler or CallWithoutNotify; these throw
 * NotInitializedException for an unknown key. The parameterless CallWithoutNotify replays every
 * item while AllowSet is cleared on all of them.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Microsoft.Win32;

namespace ObdaRa.Coach.Graph.KontextMenu.PageControls
{
  public class MultiHandlerManager : IMultiHandlerManager
  {
    /// <summary>
    /// Maps each key to its MultiHandlerItem; keys are matched by Equals and GetHashCode, as in any
    /// Hashtable.
    /// </summary>
    private Hashtable m_data = new Hashtable();
    public MultiHandlerManager() 
    {
    }

    public void Clear()
    {
      m_data.Clear();
    }

    /// <summary>
    /// A repeated call for the same key reuses the existing item and passes the new value to it, so
    /// calling it once per selected object gathers all the values into one item.
    /// </summary>
    public void InitValue(object key, object value)
    {
      MultiHandlerItem item = null;

      if (Contains(key))
      {
        item = Get(key);
      }
      else
      {
        item = new MultiHandlerItem();

        m_data.Add(key, item);
      }
      item.InitValue(value);
    }

    private bool Contains(object key)
    {
      return m_data.ContainsKey(key);
    }

    /// <summary>
    /// Returns a fresh copy of the keys, so callers may change the manager while looping over the
    /// list.
    /// </summary>
    public ArrayList Keys 
    { 
      get
      {
        ArrayList keys = new ArrayList();
        foreach (Object key in m_data.Keys)
        {
          keys.Add(key);
        }
        return keys;
      }
    }

    public bool IsModified(object key)
    {
      MultiHandlerItem item = Get(key);
      if (item == null)
      {
        throw new MultiHandlerItem.NotInitializedException("object for key not initialized");
      }
      return item.IsModified();
    }

    public bool IsMixed(object key)
    {
      MultiHandlerItem item = Get(key);
      return item.IsMixed();
    }

    public void SetMixed(object key)
    {
      MultiHandlerItem item = Get(key);
      if (item == null)
      {
        throw new MultiHandlerItem.NotInitializedException("object for key not initialized");
      }
      item.SetMixed();
    }

    public void SetValue(object key, object s)
    {
      MultiHandlerItem item = Get(key);
      if (item == null)
      {
        throw new MultiHandlerItem.NotInitializedException("object for key not initialized");
      }
      item.SetValue(s);
    }

    public MultiHandlerItem Get(object key)
    {
      // The Hashtable indexer gives null for a missing key, and the as cast gives null for a value
      // that is not an item; callers check for that null to find keys that were never initialised.
      return m_data[key] as MultiHandlerItem;
    }

    /// <summary>
    /// Returns false instead of throwing when the key was never initialised.
    /// </summary>
    public bool HasHandler(object key)
    {
      MultiHandlerItem item = Get(key);
      return item != null && item.HasHandler();
    }

    public void RemoveHandler(object key, MultiHandlerItem.ValueHandler handler)
    {
      MultiHandlerItem item = Get(key);
      if (item == null)
      {
        throw new MultiHandlerItem.NotInitializedException("object for key not initialized");
      }
      item.RemoveHandler(handler);
    }

    public void AddHandler(object key, MultiHandlerItem.ValueHandler handler)
    {
      MultiHandlerItem item = Get(key);
      if (item == null)
      {
        throw new MultiHandlerItem.NotInitializedException("object for key not initialized");
      }
      item.AddHandler(handler);
    }

    public void CallWithoutNotify(object key)
    {
      MultiHandlerItem item = Get(key);
      if (item == null)
      {
        throw new MultiHandlerItem.NotInitializedException("object for key not initialized");
      }
      item.CallWithoutNotify();
    }

    /// <summary>
    /// Uses three separate passes: AllowSet is cleared on every item before any item is replayed
    /// and restored only after all have been replayed, so every item has AllowSet off while any one
    /// of them is replayed.
    /// </summary>
    public void CallWithoutNotify()
    {
      //set so no notifications
      foreach (DictionaryEntry de in m_data)
      {
        MultiHandlerItem item = de.Value as MultiHandlerItem;
        item.AllowSet = false;
      }
      try
      {
        //update all with existing values
        foreach (Object key in m_data.Keys)
        {
          CallWithoutNotify(key);
        }
      }
      finally
      {
        //allow notifications
        foreach (DictionaryEntry de in m_data)
        {
          MultiHandlerItem item = de.Value as MultiHandlerItem;
          item.AllowSet = true;
        }
      }
    }
  }
}

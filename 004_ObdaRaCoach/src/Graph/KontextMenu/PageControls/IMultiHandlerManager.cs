/*
 * The keyed value store a property page uses to gather the values of one or more selected items
 * (MultiHandlerManager): a value per key, a mixed state when the items disagree, and handlers that
 * update the page's controls.
 */
using System;
using System.Collections;

namespace ObdaRa.Coach.Graph.KontextMenu.PageControls
{
  public interface IMultiHandlerManager
  {
    void Clear();

    void InitValue(object key, object value);

    ArrayList Keys { get; }

    bool IsModified(object key);

    bool IsMixed(object key);

    void SetMixed(object key);

    void SetValue(object key, object s);

    MultiHandlerItem Get(object key);

    bool HasHandler(object key);

    void RemoveHandler(object key, MultiHandlerItem.ValueHandler handler);

    void AddHandler(object key, MultiHandlerItem.ValueHandler handler);

    void CallWithoutNotify(object key);

    void CallWithoutNotify();
  }
}

/*
 * Holds one undo snapshot: the root graph item and the list of selected items. Both fields are
 * part of its serialized form, and the properties store the references they are given without
 * copying.
 */
using System;
using System.Collections.Generic;

using ObdaRa.Coach.Graph;

namespace ObdaRa.Coach.Frame
{
    [Serializable]
    public class UndoStateContainer
    {
        private GraphItem _rootItem;
        private List<GraphItem> _selectedGraphItems;

        public GraphItem RootItem {
            get { return _rootItem; }
            set { _rootItem = value; }
        }

        public List<GraphItem> SelectedGraphItems {
            get { return _selectedGraphItems; }
            set { _selectedGraphItems = value; }
        }
    }
}

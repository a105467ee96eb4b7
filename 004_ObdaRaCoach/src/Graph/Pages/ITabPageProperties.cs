/*
 * The contract FormEdit uses for its property pages: both the tab page (TPage) and the control
 * inside it (TPageControl) load values from an item, write them back, and are told when an
 * update starts and ends.
 */
using System;

namespace ObdaRa.Coach.Graph.Pages
{
    public interface ITabPageProperties
    {
        /// <summary>
        /// Writes the page's values into the item; true when the item was changed.
        /// </summary>
        bool SetProperty(GraphItem item);

        /// <summary>
        /// Loads the item's values into the page.
        /// </summary>
        bool GetProperty(GraphItem item);

        bool SupportsMultipleItems { get; set; }

        void InitialSelectedPage();

        void BeginUpdate();

        void EndUpdate();

        void PrepareGetProperty();

        void OnDestroy();
    }
}

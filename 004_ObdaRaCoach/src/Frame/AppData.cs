/*
 * Gives static, on-demand access to the program's managers and to the active document's state.
 * Each manager property creates its object on first read and returns that same object afterwards.
 * The undo, zoom, view and selection properties look up DocMgr's active document or view on every
 * call, so they always follow whatever is active at that moment. MainForm holds whatever was last
 * assigned to it.
 */
using ObdaRa.Coach.RichText;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Video;

namespace ObdaRa.Coach.Frame
{
    public class AppData
    {
        private static DocManager m_docmgr = null;
        private static CmdManager m_cmdmgr = null;
        private static RichTextManager m_rtmgr = null;
        
        /// <summary>
        /// ControlManager to provide access to objects exposed by TabletComponent (e.g. VideoControl)
        /// </summary>
        private static VideoControlManager m_vcmgr = null;

        private static FormMain m_mainForm = null;

        /// <summary>
        /// Private, so no instance is made; every member is static.
        /// </summary>
        private AppData()
        {
                
        }

        public static DocManager DocMgr
        {
            get
            {
                // Created on first read; every later read returns the same manager.
                if (m_docmgr == null)
                    m_docmgr = new DocManager();
                return m_docmgr;
            }
        }
		
        public static IUndoManager UndoManagerAct
        {
            get
            {

                IUndoManager undo = null;

                // With no active document, the shared UndoManagerDummy instance stands in, so
                // callers need not check for a document first.
                ObdaRa.Coach.Doc.Document doc = DocMgr.ActiveDocument;
                if (doc != null)
                    undo = doc.UndoManager;
                else
                    undo = UndoManagerDummy.Instance;

                return undo;
            }
        }

        public static CmdManager CmdMgr
        {
            get
            {
                if (m_cmdmgr == null)
                    m_cmdmgr = new CmdManager();
                return m_cmdmgr;
            }
        }

        public static RichTextManager RTMgr
        {
            get
            {
                if (m_rtmgr == null)
                    m_rtmgr = new RichTextManager();
                return m_rtmgr;
            }
        }

        public static VideoControlManager VideoControlMgr
        {
            get
            {
                if (m_vcmgr == null)
                {
                    m_vcmgr = new VideoControlManager();
                }
                return m_vcmgr;
            }
        }


        //
        // zoom: Wrapper for zoom operations on the active view.
        //    NOTE: This handles the activeview, you can write your own 
        //          handlers to set zooms on other views
        public static float ZoomAct
        {
            get
            {
                ObdaRa.Coach.Frame.GraphView view = DocMgr.ActiveView;
                // With no active view the zoom reads as 1.0, and setting it does nothing.
                if (view != null)
                    return view.Canvas.Zoom;

                return 1.0f;

            }

            set
            {
                ObdaRa.Coach.Frame.GraphView view = DocMgr.ActiveView;
                if (view != null)
                    view.Canvas.Zoom = value;
            }
        }

        public static ObdaRa.Coach.Frame.GraphView ViewAct
        {
            get
            {
                return DocMgr.ActiveView;
            }
        }
        
        public static FormMain MainForm
        {
            get
            {
                // Null until something assigns it.
                return m_mainForm;
            }

            set
            {
                m_mainForm = value;
            }
        }

        #region Tablet Event Processing
        /// <summary>
        /// Returns the last selected <code>GraphItem</code> for the current <code>GraphView</code>
        /// </summary>
        /// <returns><code>GraphItem</code> or null depending on whether anything is selected</returns>
        public static GraphItem SelectedItem
        {
            get
            {
                // Stays null when there is no active view or when GetSelection returns null.
                GraphItem selectedItem = null;
                ObdaRa.Coach.Frame.GraphView viewActive = ViewAct;
                if (viewActive != null)
                {
                    //get the last selected item
                    GraphItem item = viewActive.GetSelection;

                    if (item != null)
                    {
                        selectedItem = item;
                    }
                }
                return selectedItem;
            }
        }
        #endregion
    }
}

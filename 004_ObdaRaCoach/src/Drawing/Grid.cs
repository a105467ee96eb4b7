/*
 * The grid settings of the line editor: whether the grid is shown, whether points snap to it (and
 * along which axes), and the grid spacing. Every change of a value raises OnGridChanged with the
 * whole new state; assigning a value equal to the current one raises nothing, so a listener that
 * writes the values back (FormSettings) does not loop.
 */
using System;
using System.Drawing;

namespace ObdaRa.Coach.Line
{
    /// <summary>
    /// The state of a grid after a change.
    /// </summary>
    public class OnGridChangedEventArgs : EventArgs
    {
        public OnGridChangedEventArgs(bool showGrid, bool snapToGrid, bool snapToXAxis, bool snapToYAxis, Size gridSize)
        {
            this.showGrid = showGrid;
            this.snapToGrid = snapToGrid;
            this.snapToXAxis = snapToXAxis;
            this.snapToYAxis = snapToYAxis;
            this.gridSize = gridSize;
        }

        public bool ShowGrid
        {
            get { return showGrid; }
        }

        public bool SnapToGrid
        {
            get { return snapToGrid; }
        }

        public bool SnapToXAxis
        {
            get { return snapToXAxis; }
        }

        public bool SnapToYAxis
        {
            get { return snapToYAxis; }
        }

        public Size GridSize
        {
            get { return gridSize; }
        }

        private bool showGrid;
        private bool snapToGrid;
        private bool snapToXAxis;
        private bool snapToYAxis;
        private Size gridSize;
    }

    /// <summary>
    /// Grid settings of the line editor. A new grid is hidden, does not snap, snaps along both
    /// axes once snapping is switched on, and has a spacing of 25 in each direction.
    /// </summary>
    public class Grid
    {
        public delegate void OnGridChangedHandler(object sender, OnGridChangedEventArgs e);

        public event OnGridChangedHandler OnGridChanged;

        private const int DefaultGridSize = 25;

        public bool ShowGrid
        {
            get { return showGrid; }
            set
            {
                if (showGrid != value)
                {
                    showGrid = value;
                    RaiseGridChanged();
                }
            }
        }

        public bool SnapToGrid
        {
            get { return snapToGrid; }
            set
            {
                if (snapToGrid != value)
                {
                    snapToGrid = value;
                    RaiseGridChanged();
                }
            }
        }

        public bool SnapToXAxis
        {
            get { return snapToXAxis; }
            set
            {
                if (snapToXAxis != value)
                {
                    snapToXAxis = value;
                    RaiseGridChanged();
                }
            }
        }

        public bool SnapToYAxis
        {
            get { return snapToYAxis; }
            set
            {
                if (snapToYAxis != value)
                {
                    snapToYAxis = value;
                    RaiseGridChanged();
                }
            }
        }

        /// <summary>
        /// Horizontal spacing of the grid.
        /// </summary>
        public int GridX
        {
            get { return gridSize.Width; }
            set
            {
                if (gridSize.Width != value)
                {
                    gridSize.Width = value;
                    RaiseGridChanged();
                }
            }
        }

        /// <summary>
        /// Vertical spacing of the grid.
        /// </summary>
        public int GridY
        {
            get { return gridSize.Height; }
            set
            {
                if (gridSize.Height != value)
                {
                    gridSize.Height = value;
                    RaiseGridChanged();
                }
            }
        }

        public Size GridSize
        {
            get { return gridSize; }
        }

        private void RaiseGridChanged()
        {
            if (OnGridChanged != null)
            {
                OnGridChanged(this, new OnGridChangedEventArgs(showGrid, snapToGrid, snapToXAxis, snapToYAxis, gridSize));
            }
        }

        private bool showGrid = false;
        private bool snapToGrid = false;
        private bool snapToXAxis = true;
        private bool snapToYAxis = true;
        private Size gridSize = new Size(DefaultGridSize, DefaultGridSize);
    }
}

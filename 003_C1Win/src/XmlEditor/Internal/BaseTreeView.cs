/*
 * Extends the WinForms tree view with deferred filling, saved and restored selection, search by
 * tag, gated label editing and drag-over scrolling. Filling shares the _needPopulate flag:
 * CheckPopulate sets it while the control is hidden, Populate then returns false, and
 * OnVisibleChanged calls Populate again once the control is shown; node updates do nothing while
 * the flag is set. Selection survives a rebuild only if SaveSelectedNode runs before the nodes are
 * cleared and RestoreSelectedNode runs after they are refilled. Native editing stays on, and
 * OnBeforeLabelEdit cancels each edit unless LabelEdit or BeginEdit allows it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using C1.Win.XmlEditor.Internal;
using C1.Win.Util;

namespace C1.Win.XmlEditor.Internal
{
    /// <summary>
    /// Kept out of the toolbox; BorderStyle, HideSelection and LabelEdit are redeclared with new so
    /// that their designer defaults match the values this class starts with.
    /// </summary>
    [ToolboxItem(false)]
    internal class BaseTreeView : TreeView
    {
        #region Private constants
        /// <summary>
        /// Shortest gap in milliseconds between two drag-over reactions; it is compared in DateTime
        /// ticks, so 100 ms is 1,000,000 ticks.
        /// </summary>
        private const int MinScrollInterval = 100;
        /// <summary>
        /// Hover time before a dragged-over node with children expands: 100 × 15 = 1500 ms.
        /// </summary>
        private const int ScrollInterval = MinScrollInterval * 15;
        /// <summary>
        /// Height in pixels of the top and bottom bands in which a drag scrolls the view.
        /// </summary>
        private const int kScrollBorder = 8;
        #endregion
        #region Private fields
        /// <summary>
        /// When false, a double-click arms _lastClickInExpander to cancel the expand or collapse
        /// that the double-click causes.
        /// </summary>
        private bool _expandOnDoubleClicks = true;
        protected bool _needPopulate;
        /// <summary>
        /// One-shot flag: the next BeforeExpand or BeforeCollapse is cancelled and the flag is
        /// cleared, whichever node that event is for.
        /// </summary>
        private bool _lastClickInExpander;
        /// <summary>
        /// FullPath of the node that was selected at the last save, or null; RestoreSelectedNode
        /// uses it up.
        /// </summary>
        private string _toSelect;
        private bool _labelEdit = false;
        /// <summary>
        /// When true, an edge band scrolls even if the hovered node reaches the client bottom; when
        /// false, it scrolls only while that node's bottom is above the client bottom.
        /// </summary>
        internal bool ForDragWithoutSelectNode = true;
        #endregion

        public BaseTreeView()
        {
            this.BorderStyle = BorderStyle.None;
            this.HideSelection = false;
            // TreeNode.BeginEdit needs native editing on, so each edit is allowed or refused
            // later, in OnBeforeLabelEdit.
            base.LabelEdit = true;
        }

        #region Properties

        /// <summary>
        /// Obtain or assign the border style.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        public new BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        /// <summary>
        /// Obtain or assign whether selection should be hiden when control does't focused.
        /// </summary>
        [DefaultValue(false)]
        public new bool HideSelection
        {
            get
            {
                return base.HideSelection;
            }
            set
            {
                base.HideSelection = value;
            }
        }

        /// <summary>
        /// Determine whether node sould be expanded on doubleclick
        /// </summary>
        [DefaultValue(true)]
        public bool ExpandOnDoubleClicks
        {
            get
            {
                return _expandOnDoubleClicks;
            }
            set
            {
                _expandOnDoubleClicks = value;
            }
        }

        /// <summary>
        /// Only records the flag; base.LabelEdit stays true, so an edit the user starts is
        /// cancelled in OnBeforeLabelEdit instead.
        /// </summary>
        [DefaultValue(false)]
        public new bool LabelEdit
        {
            get
            {
                return _labelEdit;
            }
            set
            {
                _labelEdit = value;
            }
        }
        #endregion

        public void BeginEdit(TreeNode node)
        {
            // Forces the flag true while node.BeginEdit raises the before-edit event, then puts it
            // back, so this one edit goes ahead even when LabelEdit is false.
            bool labelEdit = _labelEdit;
            _labelEdit = true;
            node.BeginEdit();
            _labelEdit = labelEdit;
        }


        /// <summary>
        /// Function for search node by tag member.
        /// Search only inside loaded(visible) nodes
        /// </summary>
        /// <param name="tag">tag for search</param>
        /// <returns>found node or null</returns>
        public virtual TreeNode FindNode(object tag)
        {
            // Searches every node in the tree, expanded or not, depth first with each parent
            // before its children; the first Tag equal by Object.Equals wins, so a null tag
            // matches the first node without a Tag.
            return this.FindNode(this.Nodes, tag);
        }


        /// <summary>
        /// Store selected node
        /// </summary>
        public void SaveSelectedNode()
        {
            //save path of selected node
            _toSelect = SelectedNode != null ? SelectedNode.FullPath : null;
        }

        /// <summary>
        /// Restore selected node 
        /// </summary>
        /// <returns>true if selection restored</returns>
        public bool RestoreSelectedNode()
        {
            if (_toSelect != null)
            {
                // Splits on the first PathSeparator character, so a label containing that
                // character becomes extra segments and is not found.
                string[] items = _toSelect.Split(this.PathSeparator[0]);
                // Cleared before the walk, so a second call with no new save returns false.
                _toSelect = null;
                TreeNode node = null;
                TreeNodeCollection nodes = this.Nodes;
                foreach (string label in items)
                {
                    // Each segment matches one sibling level, case-insensitively, and the first
                    // match wins; for a saved "Root\A\B" where B is gone, node ends null and
                    // nothing is selected, not even A.
                    node = this.FindNodeByText(nodes, label);
                    if (node == null)
                        break;
                    nodes = node.Nodes;
                }
                if (node != null)
                {
                    this.SelectedNode = node;
                    node.EnsureVisible();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Populate tree
        /// </summary>
        /// <returns>true if window visible and populated</returns>
        public virtual bool Populate()
        {
            // Checks visibility without clearing the nodes; while the control is hidden the flag
            // stays set and OnVisibleChanged retries.
            if (!CheckPopulate(false))
                return false;
            _needPopulate = false;

            return true;        
        }

        public bool NeedPopulate
        {
            get
            {
                return _needPopulate;
            }
        }

        protected virtual bool CheckPopulate()
        {
            // This form clears the existing nodes before the caller refills them.
            return this.CheckPopulate(true);
        }

        protected virtual bool CheckPopulate(bool clearNodes)
        {
            bool visible = this.Visible;

            if (!visible)
                this._needPopulate = true;

            // Nodes are cleared only once the handle exists, and then even while the control is
            // hidden; BeginUpdate and EndUpdate hold off repainting during the removal.
            if (clearNodes && this.Created)
            {
                this.BeginUpdate();
                this.Nodes.Clear();
                this.EndUpdate();
            }

            return visible;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs any filling deferred while hidden; Populate is virtual, so an override's
            // filling runs here.
            if (this.Visible && this._needPopulate)
                Populate();
        }


        public virtual void UpdateNodesInfo()
        {
            // While filling is pending, the nodes may be stale or cleared, so nothing is
            // refreshed.
            if (this._needPopulate)
                return;
            this.BeginUpdate();
            this.UpdateNodesInfo(this.Nodes);
            this.EndUpdate();
        }

        public virtual void UpdateNodesInfo(TreeNodeCollection nodes)
        {
            // Walks backwards and refreshes children before their parent, so an override that
            // removes the current node does not shift the nodes still to visit.
            for (int i = nodes.Count - 1; i >= 0; --i)
            {
                TreeNode node = nodes[i];
                this.UpdateNodesInfo(node.Nodes);
                this.UpdateNodeInfo(node);
            }
        }

        public virtual void UpdateNodeInfo(TreeNode node)
        {
        }
        public virtual void UpdateNodeInfo(object tag)
        {
            if (this._needPopulate)
                return;
            // An unknown tag is ignored.
            TreeNode node = this.FindNode(tag);
            if (node != null)
                this.UpdateNodeInfo(node);
        }

        protected TreeNode FindNodeByText(TreeNodeCollection nodes, string label)
        {
            foreach (TreeNode node in nodes)
            {
                // Case-insensitive, culture-sensitive comparison over this one level only.
                if (String.Compare(node.Text, label, true) == 0)
                    return node;
            }
            return null;
        }

        protected TreeNode FindNode(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                if (Object.Equals(node.Tag, tag))
                    return node;
                TreeNode found = this.FindNode(node.Nodes, tag);
                if (found != null)
                    return found;
            }
            return null;
        }


        public virtual void RemoveNode(TreeNode node)
        {
            // A successor is chosen only for a selected node: its next sibling, else its previous
            // one; with siblings A, B, C and C selected, removing C selects B.
            TreeNode nextSelected = null;
            bool selectSome = this.SelectedNode != null;
            if (node.IsSelected)
                nextSelected = node.NextNode ?? node.PrevNode;
            node.Remove();
            if (nextSelected != null)
                this.SelectedNode = nextSelected;
            // If there was a selection and it is gone after removal, AfterSelect is raised with a
            // null node so that handlers see the selection cleared.
            if (selectSome && this.SelectedNode == null)
                this.OnAfterSelect(new TreeViewEventArgs(null));
        }

        /// <summary>
        /// Measure size of contained nodes and return minimal required size
        /// <para>This function expand all nodes.</para>
        /// </summary>
        public Size MeasureContent()
        {

            // Expands every node so that all of them have bounds; they stay expanded afterwards.
            ExpandAll();
            Size lastSize = this.ClientSize;
            // Enlarges the client area to the working area and processes pending messages so that
            // nodes are laid out before their bounds are read; the size is restored below.
            this.ClientSize = SystemInformation.WorkingArea.Size;
            Application.DoEvents();

            //size including borders
            Size size = new Size(100, this.Font.Height);
            size = this.MeasureContent(Nodes, size);
            // With nodes reaching right 150 and bottom 200, the result is 156 plus the scroll bar
            // width, by 206.
            size.Width += 6 + SystemInformation.VerticalScrollBarWidth;
            size.Height += 6;
            this.ClientSize = lastSize;
            return size;
        }

        private Size MeasureContent(TreeNodeCollection nodes, Size size)
        {
            foreach (TreeNode node in nodes)
            {
                // Bounds are in client coordinates, so the maxima of Right and Bottom over all
                // nodes, recursively, give the extent.
                size.Width = Math.Max(size.Width, node.Bounds.Right);
                size.Height = Math.Max(size.Height, node.Bounds.Bottom);
                size = this.MeasureContent(node.Nodes, size);
            }
            return size;
        }


        public static TreeNodeCollection GetParentCollection(TreeNode node)
        {
            // A root node's siblings are the tree's own Nodes, so a root node passed here must
            // belong to a tree view.
            if (node.Parent != null)
                return node.Parent.Nodes;
            return node.TreeView.Nodes;
        }

		public void SetNodeText(TreeNode node, string text)
		{
			C1.Win.Util.UIUtils.SetNodeText(node, text);
		}

        private void ScrollToNode(TreeNode node)
        {
            // Bounds.Left is relative to the visible area; adding the current horizontal scroll
            // position gives an absolute offset.
            int xImageStart = node.Bounds.Left;
            int scrollPos = WinAPI.GetScrollPos(Handle, (int)WinAPI.ScrollBarDirection.SB_HORZ);
            // Backs off by the image width plus 20 pixels: Left 50, scroll position 30 and a
            // 16-pixel image give 44. The ImageList must contain the node's ImageKey.
            int x = xImageStart + scrollPos - this.ImageList.Images[node.ImageKey].Width - 20;
            // WM_HSCROLL carries SB_THUMBPOSITION in the low word and the position in the high
            // word of wParam.
            WinAPI.SendMessage(Handle, WinAPI.WM_HSCROLL, (IntPtr)((int)WinAPI.ScrollBarCommands.SB_THUMBPOSITION + 0x10000 * x), IntPtr.Zero);
        }

        
        private void DoDragOver(DragEventArgs e)
        {
            // Drops events that come within 100 ms of the last action; _scrollStart starts at
            // zero, so the first event passes.
            long elapsed = DateTime.Now.Ticks - _scrollStart;
            if (elapsed < MinScrollInterval * TimeSpan.TicksPerMillisecond)
                return;
            Point pos = this.PointToClient(new Point(e.X, e.Y));
            TreeNode ht = this.GetNodeAt(pos);
            if (ht == null) // did not drag into client area
                return;

            //passthrou scrolling related code
            TreeNode target = pos.Y <= kScrollBorder ? ht.PrevVisibleNode : ((pos.Y >= ClientRectangle.Bottom - kScrollBorder) ? ht.NextVisibleNode : null);
            if (pos.Y <= kScrollBorder || pos.Y >= ClientRectangle.Bottom - kScrollBorder)
            {
                //scrolling
                InvalidateDragCursor();//node will not draw selection during scroll
                // wParam 0 scrolls one line up and 1 scrolls one line down (SB_LINEUP,
                // SB_LINEDOWN).
                if (this.ForDragWithoutSelectNode || ht.Bounds.Bottom < this.ClientRectangle.Bottom)
                    WinAPI.SendMessage(Handle, WinAPI.WM_VSCROLL, pos.Y <= kScrollBorder ? (IntPtr)0 : (IntPtr)1, IntPtr.Zero);
                ScrollToNode(target ?? ht);
                // Remembers the edge target, possibly null, so that a later hover over it counts
                // from this scroll.
                _lastDragged = target;
                _scrollStart = DateTime.Now.Ticks;
            }
            else if (ht == _lastDragged)
            {
                // Same node still hovered: entered at 0 ms, it is expanded by the first event at
                // or after 1500 ms if it has children; the timer restarts either way.
                if (elapsed >= ScrollInterval * TimeSpan.TicksPerMillisecond) 
                {
                    if (ht.Nodes.Count > 0)
                    {
                        InvalidateDragCursor();//force invalidate by node expansion
                        ht.Expand();
                    }
                    _scrollStart = DateTime.Now.Ticks;
                }
                return;
            }
            else
            {
                //selecting
                InvalidateDragCursor();
                // A newly hovered node is brought into view horizontally and its hover timer
                // starts.
                ScrollToNode(ht);
                _scrollStart = DateTime.Now.Ticks;
                _lastDragged = ht;
            }			
        }

		#region Events
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Get the node at the mouse pointer.
				TreeNode node = this.GetNodeAt(e.X, e.Y);

				if (node != null)
				{
					// Select the node the user has clicked.
					// The node appears selected until the menu is displayed on the screen.
					this.SelectedNode = node;
				}
			}
            // A second click with double-click expansion off arms the cancel for the expand or
            // collapse that the native control performs.
            if (!_expandOnDoubleClicks && e.Clicks > 1)
            {
                _lastClickInExpander = true;
            }
			base.OnMouseDown(e);
		}

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // Cancel is set before base so that handlers can override it, then cleared so that
            // only one expand is blocked.
            e.Cancel = _lastClickInExpander;
            base.OnBeforeExpand(e);
            _lastClickInExpander = false;
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            e.Cancel = _lastClickInExpander;
            base.OnBeforeCollapse(e);
            _lastClickInExpander = false;
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // Keeps any cancel already requested; otherwise cancels when LabelEdit is false,
            // before handlers run.
            if (!e.CancelEdit)
                e.CancelEdit = !_labelEdit;
            base.OnBeforeLabelEdit(e);

        }
        #endregion

        #region drag and drop stuff

        /// <summary>
        /// Compared in DoDragOver to tell a continued hover from a new node.
        /// </summary>
        TreeNode _lastDragged; // to prevent from changing selection during drag and drop
        /// <summary>
        /// DateTime ticks of the last drag action; they throttle handling and time hover expansion.
        /// </summary>
        private long _scrollStart;

        /// <summary>
        /// Invalidate selected node(s) to clear drag cursor
        /// </summary>
        internal virtual void InvalidateDragCursor()
        {
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            // A new drag starts with no hovered node, so its first hover counts as new.
            this._lastDragged = null;
            base.OnItemDrag(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // Scrolling and expansion happen before handlers receive DragOver.
            DoDragOver(e);
            base.OnDragOver(e);
        }
        #endregion
    }
}

/*
 * Tracks where new tree nodes go: a collection, an index in it and a level counting roots as 1.
 * Built from a view alone, it points just after the selected node among its siblings at that
 * node's level, or past the last root when nothing is selected; the second constructor takes every
 * value as given and records no selection. Update then moves the position: level 0 appends to the
 * roots, a shallower level lands after the selection's top-level ancestor among the roots, and a
 * deeper level appends as the selection's last child.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;


namespace C1.Win.XmlEditor.Internal
{
    #region InsertPosition class
    //works in both directions
    internal class InsertPosition
    {
        protected int _level;
        protected int _index;
        protected TreeView _view;
        protected TreeNode _selected;

        protected TreeNodeCollection _nodes;

        public InsertPosition(TreeView view)
        {
            _level = 1;
            _view = view;
            _nodes = _view.Nodes;
            _index = _nodes.Count;
            _selected = view.SelectedNode;

            if (_selected != null)
            {
                _index = _selected.Index + 1;
                // TreeNode.Level is 0 for roots, so a selected root gives level 1.
                _level = _selected.Level + 1;
                if (_selected.Parent != null)
                    _nodes = _selected.Parent.Nodes;
            }
        }
        public InsertPosition(TreeView view, int level, TreeNodeCollection nodes, int index)
        {
            _view = view;
            _level = level;
            _nodes = nodes;
            _index = index;
        }
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        public int Level
        {
            get
            {
                return _level;
            }
        }

        public TreeNodeCollection Nodes
        {
            get
            {
                return _nodes;
            }
        }


        /// <summary>
        /// Without a selection only level 0 moves the position; any other level just replaces the
        /// stored value.
        /// </summary>
        public void Update(int level)
        {
            if (level == 0)
            {
                level = 1;
                _nodes = _view.Nodes;
                _index = _nodes.Count;
            }
            else if (_selected != null && level < _level)
            {
                TreeNode parent = _selected.Parent; //cant be null here
                for (; parent.Parent != null; parent = parent.Parent) ;
                _index = parent.Index + 1;
                _nodes = _view.Nodes;
            }
            else if (_selected != null && level > _level)
            {
                _nodes = _selected.Nodes;
                _index = _nodes.Count;
            }
            _level = level;
        }
    }
    #endregion
}

using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
  /// <summary>
  /// Event data for a drop onto the editor. Only PdwEffect and Canceled can change after
  /// construction, so a handler reports its choice through those two.
  /// </summary>
  internal class NotifyDropEventArgs : EventArgs
  {
    private DataObject _dataObject;
    private HTML.IDropTarget _dropTarget;
    private uint _grfKeyState;
    private uint _pdwEffect;
    private tagPOINT _point;
    private bool _cancel;

		/// <summary>
		/// Ctor
		/// </summary>
    public NotifyDropEventArgs(DataObject dataObject,
      HTML.IDropTarget dropTarget,
      uint grfKeyState,
      tagPOINT point,
      uint pdwEffect)
    {
      _dataObject = dataObject;
      _dropTarget = dropTarget;
      _grfKeyState = grfKeyState;
      _pdwEffect = pdwEffect;
      _point = point;
      // A drop goes ahead unless a handler sets Canceled.
      _cancel = false;
    }

		/// <summary>
		/// Get current drag DataObject. The DataObject may be null. In that case you should get data from DropTarget(IDataObject)
		/// </summary>
    public DataObject DataObject { get { return _dataObject; } }
		/// <summary>
		/// Get current drop target
		/// </summary>
    public HTML.IDropTarget DropTarget { get { return _dropTarget; } }
		/// <summary>
		/// Get key states(Shift|Ctrl|Alt)
		/// </summary>
    public uint GrfKeyState { get { return _grfKeyState; } }
		/// <summary>
		/// Get mouse position on the screen
		/// </summary>
    public tagPOINT Point { get { return _point; } }
		/// <summary>
		/// Get/Set Operation effect that can be performed in drop.
		/// </summary>
    public uint PdwEffect { get { return _pdwEffect; } set { _pdwEffect = value; } }

		/// <summary>
		/// Get/Set cancel mode. If cancel is true, Control does not drop anything.
		/// </summary>
    public bool Canceled { get { return _cancel; } set { _cancel = value; } }
  }
}

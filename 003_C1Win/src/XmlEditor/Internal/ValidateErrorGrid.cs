/*
 * Shows validation errors in a list view, with an icon per error and a context menu. Fill replaces
 * all items with one item per ValidateError and keeps the error object in the item's Tag;
 * GetCurrentError reads it back from the first selected item. Double-click, the Enter key and the
 * Go to error menu item all raise OnGotoError with that error. The Copy item puts the selected
 * errors on the clipboard as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using C1.Win.XmlEditor.Resources;

namespace C1.Win.XmlEditor.Internal
{
	internal class ValidateErrorGrid : ListView
	{
		#region Resources

		internal const string WarningImage = "Warning";
		internal const string GenericErrorImage = "GenericError";
		internal const string FatalErrorImage = "FatalError";
		
		#endregion

		#region Constructor

		public ValidateErrorGrid()
		{
			// InitComponent must run first: it creates the menu items that InitContextMenu styles
			// and wires, and it sets the view mode.
			InitComponent();
			InitImages();
			InitColumns();
			InitContextMenu();
		}

		#endregion

		#region Initialization

		private void InitImages()
		{
			ImageList list = new ImageList();
			list.ColorDepth = ColorDepth.Depth24Bit;
			ImageList.ImageCollection images = list.Images;
			// These keys are the image names that Fill passes to Items.Add to choose each row's
			// icon.
			images.Add( WarningImage, Resources.Resources.warning );
			images.Add( GenericErrorImage, Resources.Resources.error );
			images.Add( FatalErrorImage, Resources.Resources.fatal_error );

			this.SmallImageList = list;
		}

		private void InitColumns()
		{
			this.Columns.Add( "Error Description" );
		}

		#endregion

		#region Context menu

		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _miGotoError;
		private ToolStripMenuItem _miCopy;
		/// <summary>
		/// Owns the context menu strip, which is created with this container and released with it
		/// in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ToolStripSeparator toolStripSeparator1;

		private void InitContextMenu()
		{
			_miGotoError.Font = new Font(_miGotoError.Font, FontStyle.Bold);

			_contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler( 
				_contextMenuStrip_ItemClicked );
			_contextMenuStrip.Opening += new CancelEventHandler( _contextMenuStrip_Opening );
		}

		private static string clipboardFormat = "{0}\tLine:{1}\tColumn:{2}\r\n";

		private void _CopyErrorsToClipboard()
		{
			Clipboard.Clear();
			StringBuilder sb = new StringBuilder( );
			// Walks the selected items. Each Tag is expected to hold the ValidateError that Fill
			// put there.
			foreach( ListViewItem item in this.SelectedItems )
			{
				ValidateError error = item.Tag as ValidateError;
				if( item != null )
				{
					sb.Append(string.Format( clipboardFormat, error.Message, error.Line, error.Column ) );
				}
			}
			Clipboard.SetText( sb.ToString() );
		}

		private void _contextMenuStrip_Opening( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// Cancelling here keeps the menu closed when nothing is selected, so its commands only
			// run on a selection.
			if( this.SelectedItems.Count == 0 )
				e.Cancel = true;
		}

		private void _contextMenuStrip_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			if( e.ClickedItem == _miGotoError )
			{
				if( OnGotoError != null )
				{
					// Raises the same event as double-click and Enter, passing the first selected
					// error.
					OnGotoError( this, new GotoErrorEventArgs( GetCurrentError() ) );
				}
			}
			else if( e.ClickedItem == _miCopy )
			{
				_CopyErrorsToClipboard();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
			this._miGotoError = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._miCopy = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _contextMenuStrip
			// 
			this._contextMenuStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this._miGotoError,
            this.toolStripSeparator1,
            this._miCopy} );
			this._contextMenuStrip.Name = "_contextMenuStrip";
			this._contextMenuStrip.Size = new System.Drawing.Size( 164, 54 );
			// 
			// _miGotoError
			// 
			this._miGotoError.Name = "_miGotoError";
			this._miGotoError.Size = new System.Drawing.Size( 209, 22 );
			this._miGotoError.Text = "&Go to error";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size( 160, 6 );
			// 
			// _miCopy
			// 
			this._miCopy.Image = global::C1.Win.XmlEditor.Resources.Resources.copy;
			this._miCopy.Name = "_miCopy";
			this._miCopy.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C ) ) );
			this._miCopy.Size = new System.Drawing.Size( 163, 22 );
			this._miCopy.Text = "&Copy";
			// 
			// ValidateErrorGrid
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ContextMenuStrip = this._contextMenuStrip;
			this.FullRowSelect = true;
			this.GridLines = true;
			this.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ShowItemToolTips = true;
			this.View = System.Windows.Forms.View.SmallIcon;
			this._contextMenuStrip.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion
		#region Overrides

		protected override void OnDoubleClick( EventArgs e )
		{
			base.OnDoubleClick( e );

			if( OnGotoError != null )
			{
				OnGotoError( this, new GotoErrorEventArgs( GetCurrentError() ) );
			}
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			base.OnKeyDown( e );

			// Skips the Enter handling when a KeyDown handler has already marked the key handled.
			if( e.Handled ) return;

			if( e.KeyCode == Keys.Return )
			{
				if( OnGotoError != null )
				{
					OnGotoError( this, new GotoErrorEventArgs( GetCurrentError() ) );
				}
			}
		}

		protected override void OnResize( EventArgs e )
		{
			// Keeps the single column 10 pixels narrower than the client area; with a 300-pixel
			// client it is 290 wide.
			Columns[ 0 ].Width = ClientSize.Width - 10;
		}

		#endregion

		#region Public

		public void Fill( List<ValidateError> errors )
		{
			Items.Clear();
			ListViewItem item;
			foreach( ValidateError error in errors )
			{
				item = Items.Add( error.Message,
					( error.ErrorType == ValidateErrorType.Fatal ) ? FatalErrorImage : GenericErrorImage );
				// Line and column are stored as sub-item text only when they are positive, and as
				// empty strings otherwise.
				item.SubItems.Add( ( error.Line > 0 ) ? error.Line.ToString() : String.Empty );
				item.SubItems.Add( ( error.Column > 0 ) ? error.Column.ToString() : String.Empty );
				item.Tag = error;
			}
		}

		public ValidateError GetCurrentError()
		{
			if( SelectedItems.Count > 0 )
			{
				// Only the first selected item counts, even when several are selected. The result
				// is null when its Tag is not a ValidateError.
				return SelectedItems[ 0 ].Tag as ValidateError;
			}
			
			return null;
		}

		/// <summary>
		/// Raised with the current error on double-click, Enter and Go to error; the argument's
		/// Error is null when nothing is selected.
		/// </summary>
		public event GotoErrorEventHandler OnGotoError;

		#endregion
	}

	/// <summary>
	/// Carries the error that a handler of OnGotoError is given to navigate to.
	/// </summary>
	internal class GotoErrorEventArgs : EventArgs
	{
		public GotoErrorEventArgs( ValidateError error )
		{
			this.error = error;
		}

		public ValidateError Error
		{
			get { return error; }
		}

		private ValidateError error;
	}
}

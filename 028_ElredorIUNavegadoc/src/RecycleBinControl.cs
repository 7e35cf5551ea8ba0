/*
 * Shows deleted documents in an xVisor viewer and runs recycle-bin operations through a
 * RecycleBinBR. Each request (listing by date range, restoring, permanent deletion, emptying) is
 * queued with Invoke under an id string, and a progress notification is raised through
 * onBeginProcess with a title. The business rule's ProcessFinish later delivers the result to
 * recycleBinBRInvokeResult, which moves to the UI thread, acts on the id and raises onEndProcess.
 * SetRecycleBinBusinessRule must be called first: without it, listing quietly does nothing, while
 * the other operations read the null field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Elredor.Controls;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using System.Xml.Linq;
using Elredor.NavegaDoc.Utils;

namespace Elredor.IUNavegadoc
{
    public class RecycleBinControl : UserControl
    {
        private RecycleBinBR _recycleBinBR;
        private BeginProcess onBegin;
        private EndProcess onEnd;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Last requested date range, kept for RefereshData; before any request it spans every
        /// DateTime value.
        /// </summary>
        private DateTime _from=DateTime.MinValue, _to=DateTime.MaxValue;
        

        public RecycleBinControl()
        {
            InitializeComponentRecycleBin();
            _recycleBinBR = null;
        }

        /// <summary>
        /// Subscribers are combined without a lock: the current delegate is read, and the combined
        /// one is swapped in only if the field still holds what was read. Whenever another thread
        /// changed the field in between, the loop retries with the newer value.
        /// </summary>
        public event BeginProcess onBeginProcess
        {
            add
            {
                BeginProcess before = onBegin;
                BeginProcess comparand;
                do
                {
                    comparand = before;
                    before = System.Threading.Interlocked.CompareExchange<BeginProcess>(ref onBegin, comparand + value, comparand);
                }
                while (before != comparand);
            }
            // Same compare-and-swap loop as add, removing the handler instead.
            remove
            {
                BeginProcess before = onBegin;
                BeginProcess comparand;
                do
                {
                    comparand = before;
                    before = System.Threading.Interlocked.CompareExchange<BeginProcess>(ref onBegin, comparand - value, comparand);
                }

                while (before != comparand);
            }
        }

        /// <summary>
        /// Same lock-free pattern as onBeginProcess, for the end-of-process notification.
        /// </summary>
        public event EndProcess onEndProcess
        {
            add
            {
                EndProcess before = onEnd;
                EndProcess comparand;
                do
                {
                    comparand = before;
                    before = System.Threading.Interlocked.CompareExchange<EndProcess>(ref onEnd, comparand + value, comparand);
                }
                while (before != comparand);
            }
            remove
            {
                EndProcess before = onEnd;
                EndProcess comparand;
                do
                {
                    comparand = before;
                    before = System.Threading.Interlocked.CompareExchange<EndProcess>(ref onEnd, comparand - value, comparand);
                }

                while (before != comparand);
            }
        }

        private void recycleBinBRInvokeResult(AsyncInvokerEventArgs e)
        {

            // ProcessFinish can be raised off the UI thread, and controls may only be touched on
            // the thread that created them, so the call re-enters itself through a blocking Invoke
            // and returns.
            if (InvokeRequired)
            {
                MethodInvoker method = () => recycleBinBRInvokeResult(e);
                Invoke(method);
                return;
            }
            recycleBinBRInvokeResult(e.Result, e.InvokeId, e.Error);

        }

        /// <summary>
        /// Dispatches on the id given to Invoke, so each case string must match the one used by the
        /// requesting method. Any error is shown in a message box and still closes the progress
        /// display; an unknown id leaves it open.
        /// </summary>
        private void recycleBinBRInvokeResult(Object result, string invokeId, Exception error)
        {

            bool autoCloseProgressBar = true;
            
            if (error == null)
            {

                switch (invokeId)
                {

                    case "RestoreDeletedDocuments":

                        // The business rule reports overall success as a value convertible to
                        // bool. False only shows a warning, and the documents already removed from
                        // the view stay removed.
                        bool success = Convert.ToBoolean(result);

                        if (success == false)
                        {
                            MessageBox.Show(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_NoDocumentsSuccessfullyDeleted"),
                                             Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"),
                                             MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        break;

                    case "DefinitiveDeleteSelectedDocuments":
                        bool definiteSuccess = Convert.ToBoolean(result);

                        if (definiteSuccess == false)
                        {
                            MessageBox.Show(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_NoDocumentsSuccessfullyDeleted"),
                                             Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"),
                                             MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        break;

                    // There is nothing to check after emptying; the case exists so the progress
                    // display is closed.
                    case "EmptyRecycleBin":
                        break;

                    case "get_deleted_documents":

                        // A result of any other type is ignored, leaving the viewer as it was.
                        var deleted_documents = result as List<XElement>;

                        if (deleted_documents != null)
                        {

                            PaintDeletedDocuments(deleted_documents);

                        }

                        break;

                    default:
                        autoCloseProgressBar = false;
                        break;

                }


            }
            else
            {

                MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Error"),
                                 MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

            if (autoCloseProgressBar) CloseProgressBar();

        }

        public void SetRecycleBinBusinessRule(RecycleBinBR recycle_bin_br)
        {

            // Each call adds a subscription without removing earlier ones, so calling this twice
            // with the same rule makes every result handled twice.
            _recycleBinBR = recycle_bin_br;
            this._xVisor.SetIDocumentImagesBR(recycle_bin_br);

            _recycleBinBR.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(recycleBinBRInvokeResult);

        }

        public void RefereshData()
        {
            // Repeats the last requested range, or the full DateTime range if none was requested
            // yet.
            ShowDeletedDocuments(_from, _to);
        }

        public void ShowDeletedDocuments(DateTime from_time, DateTime to_time)
        {

            // The range is stored even without a business rule, so a later RefereshData uses it.
            _from = from_time; _to = to_time;

            if (_recycleBinBR != null)
            {

                // The query runs through the business rule's invoker; its List of XElement arrives
                // later under get_deleted_documents.
                _recycleBinBR.Invoke(() => _recycleBinBR.GetDeletedDocuments(from_time, to_time), "get_deleted_documents");

                //Mostramos el cuadro de carga de datos.
                ShowProgressBar(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_GetDeletedDocuments"));

            }


        }

        public void PaintDeletedDocuments(List<XElement> documents)
        {

            // An empty list clears the viewer; otherwise the viewer gets the list together with
            // the GUID read from its first element. The list must not be null.
            if (documents.Count > 0)
            {

                _xVisor.PaintDocuments(documents, DocumentWraper.GetGuid(documents[0]));

            }
            else
            {

                _xVisor.Clean();

            }


        }

        public void RestoreSelectedDocuments()
        {

            // The active GUID list decides whether anything is chosen and is what gets restored;
            // the selected XElements are passed alongside it.
            List<string> guid_doc_list = _xVisor.GetActiveGUIDDocumentList();
            List<XElement> selected_docs = _xVisor.GetSelectedDocuments();

            if (guid_doc_list.Count > 0)
            {

                _recycleBinBR.Invoke(() => _recycleBinBR.RestoreDocuments(guid_doc_list, selected_docs), "RestoreDeletedDocuments");

                // The documents leave the view as soon as the request is queued, without waiting
                // for the result.
                _xVisor.DeleteSelectedDocuments();

                //Mostramos el cuadro de carga de datos.
                ShowProgressBar(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_RestoringDocuments"));

            }
            else
            {

                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_NoDocumentSelectedtoBeRestored"),
                    Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"),
                     MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        public void DeleteDefinitelySelectedDocuments()
        {

            DialogResult result;
            List<string> guid_doc_list = _xVisor.GetActiveGUIDDocumentList();

            if (guid_doc_list.Count > 0)
            {

                // The localized text is a format string whose {0} receives the number of active
                // documents, for example 3 when three are active.
                result = MessageBox.Show(string.Format(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_AreYouSureYouWantToDeleteTheSelectedDocuments"), 
                    (guid_doc_list.Count)),
                            Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"), MessageBoxButtons.YesNo,
                            MessageBoxIcon.Information);

                // Answering No sends nothing and leaves the view unchanged.
                if (result == DialogResult.Yes)
                {

                    _recycleBinBR.Invoke(() => _recycleBinBR.DeleteDocumentsDefinitely(guid_doc_list), "DefinitiveDeleteSelectedDocuments");

                    _xVisor.DeleteSelectedDocuments();

                    //Mostramos el cuadro de carga de datos.
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_ErradicateDocuments"));

                }

            }
            else
            {

                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_NoDocumentSelectedtoBeDeleted"),
                              Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

            }

        }

        public void EmptyRecycleBin()
        {
            List<string> guid_doc_list = _xVisor.GetActiveGUIDDocumentList();
            DialogResult result;
            // With no active documents in the view, nothing happens and no message is shown.
            if (guid_doc_list.Count > 0)
            { 
                result = MessageBox.Show(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_AreYouSureYouWantToEmptytheRecycleBin"),
                            Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"), MessageBoxButtons.YesNo,
                            MessageBoxIcon.Information);

                if (result == DialogResult.Yes)
                {

                    _recycleBinBR.Invoke(() => EmptyRecycleBinInvoke(), "EmptyRecycleBin");
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_EmptyingTheRecycleBin"));

                    // The viewer is cleared right after the request is queued, before the outcome
                    // is known.
                    _xVisor.Clean();
                }
            }

            
        }

        /// <summary>
        /// Hides the inherited parameterless Dispose, so it runs only when called through a
        /// RecycleBinControl reference. It detaches the handler added in SetRecycleBinBusinessRule;
        /// a new delegate for the same method and target matches the subscribed one.
        /// </summary>
        public void Dispose()
        {
            _recycleBinBR.ProcessFinish -= new AsyncInvoker.ProcessFinishHandler(recycleBinBRInvokeResult);
            base.Dispose();
        }

        public void CloseProgressBar()
        {

            // With no subscribers, showing and closing progress do nothing.
            if (onEnd != null)
            {
                onEnd.Invoke(this);
            }

        }

        public void ShowProgressBar(string title)
        {

            if (onBegin != null)
            {
                onBegin.Invoke(this, title);
            }

        }
        private xVisor _xVisor;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponentRecycleBin()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecycleBinControl));
            this._xVisor = new Elredor.Controls.xVisor();
            this.SuspendLayout();
            // 
            // _xVisor
            // 
            this._xVisor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._xVisor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._xVisor.Location = new System.Drawing.Point(0, 0);
            this._xVisor.Name = "_xVisor";
            this._xVisor.Size = new System.Drawing.Size(1216, 496);
            this._xVisor.TabIndex = 0;
            // 
            // RecycleBin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._xVisor);
            this.Name = "RecycleBinControl";
            this.Size = new System.Drawing.Size(1216, 496);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Wraps the emptying call in a method returning object so it fits Invoke; the
        /// "EmptyRecycleBin" case does not examine the result.
        /// </summary>
        private object EmptyRecycleBinInvoke()
        {
            return _recycleBinBR.EmptyRecycleBin();
        }


    }
}

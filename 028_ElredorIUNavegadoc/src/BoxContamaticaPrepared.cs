/*
 * Shows Contamatica documents in an xVisor viewer, fetching them asynchronously through a
 * ContamaticaBR business rule. SetWorkingBussinesRule must run before SetFilter, RefreshData or
 * the selection getters, since they all use the stored rule. SetFilter starts a load tagged
 * C_LOAD_ALL_DOCUMENTS and raises onBeginProcess. When the rule raises ProcessFinish,
 * FinishInvokerAsync moves the call to the UI thread and FinishInvoker paints the result, raises
 * DataLoaded and raises onEndProcess. Selection changes in the viewer are passed on as
 * ChangeSelectedDocuments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;

using Multilenguaje;

using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using Elredor.Common.Controls;
using Elredor.Controls;
namespace Elredor.IUNavegadoc
{
    public partial class BoxContamaticaPrepared : CollapsablePanel, IBoxChange
    {
        /// <summary>
        /// Raised after a C_LOAD_ALL_DOCUMENTS operation finishes without error, even when the
        /// result is empty or not a List&lt;XElement&gt;.
        /// </summary>
        public event EventHandler DataLoaded;

        /// <summary>
        /// Raised for every selection change the viewer reports, carrying the viewer's own event
        /// args.
        /// </summary>
        public event EventHandler ChangeSelectedDocuments;
        /// <summary>
        /// Acción de Inicialización de barra de progreso
        /// </summary>
        public event BeginProcess onBeginProcess;
        /// <summary>
        /// Acción de finalización de la barra de progreso
        /// </summary>
        public event EndProcess onEndProcess;

        /// <summary>
        /// Business Rule para operar contra la fuente de datos
        /// </summary>
        private ContamaticaBR _contamaticaBR = null;
        /// <summary>
        /// Filtros que son necesarios para hacer la consulta a Contamatioca
        /// </summary>
        private XElement _filters = null;
        /// <summary>
        /// Perfil del usuario con el que se está trabajando
        /// </summary>
        private UserProfile _currentUser = null;


        /// <summary>
        /// The business rule and the user profile are not set here, so a fresh panel cannot load
        /// anything until SetWorkingBussinesRule has been called.
        /// </summary>
        public BoxContamaticaPrepared()
        {
            //Carga el inicializador de esta ventan de Navegadoc.
            InitializeComponent();
            this._filters = null;
            this._currentUser = null;
            this.SetTitle(Multilenguaje.Multilenguaje.GetString("Box_Contamatica.Box"));

            this.xVisor.DocumentSelectionChange += new EventHandler<SelectDocumentChangeEventArgs>(this.PublisherSelectDoccument);
        }

        #region IBox
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// Keeps the filters so RefreshData can repeat the load later. It returns true even when
        /// LoadContent skips the load because filters is null or the panel has no parent.
        /// </summary>
        public bool SetFilter(XElement filters)
        {
            this._filters = filters;
            this.LoadContent(filters);
            return true;
        }

        /// <summary>
        /// Reloads only when SetFilter has already stored filters; otherwise it does nothing and
        /// still returns true.
        /// </summary>
        public bool RefreshData()
        {
            bool result = true;
            if (this._filters != null)
            {
                this.LoadContent(this._filters);
            }
            return result;
        }

        /// <summary>
        /// Returns one GUID per checked element, in the order the viewer gives them, or an empty
        /// list when nothing is checked.
        /// </summary>
        public List<string> GetSelectedDocumentsGUID()
        {
            List<string> selected_documents = new List<string>();

            // obtengo los documentos marcados
            List<XElement> documentos_marcados = this.xVisor.GetSelectedDocuments();
            foreach (XElement documento_marcado in documentos_marcados)
            {
                selected_documents.Add(DocumentWraper.GetGuid(documento_marcado));
            }

            return selected_documents;
        }

        /// <summary>
        /// Asks the business rule for the full XML of each selected GUID. GUIDs for which it
        /// returns null are skipped, so the root can hold fewer children than there are selected
        /// documents.
        /// </summary>
        public XElement GetSelectedDocuments()
        {
            List<string> documentos_marcados = this.GetSelectedDocumentsGUID();
            XElement elemento_raiz = new XElement(Contamatica.C_XML_ROOT);

            foreach (string guid_documento in documentos_marcados)
            {
                XElement elemento_documento = this._contamaticaBR.GetXDocument(guid_documento);
                if (elemento_documento != null)
                {
                    elemento_raiz.Add(elemento_documento);
                }
            }


            return elemento_raiz;
        }

        /// <summary>
        /// Passes the stored filters to the business rule; these are null until SetFilter has been
        /// called.
        /// </summary>
        public List<string> GetFilteredDocumentsGUID()
        {
            return this._contamaticaBR.GetFilteredDocumentsGUID(this._filters);
        }

        /// <summary>
        /// Each call adds another ProcessFinish subscription. Calling it twice with the same rule
        /// makes every completion get handled twice.
        /// </summary>
        public bool SetWorkingBussinesRule(ContamaticaBR contamatica_business_rule)
        {
            this._contamaticaBR = contamatica_business_rule;
            this._contamaticaBR.ProcessFinish += new ContamaticaBR.ProcessFinishHandler(this.FinishInvokerAsync);
            return true;
        }

        public bool SetUserProfile(UserProfile current_user_profile)
        {
            this._currentUser = current_user_profile;
            return true;
        }
        #endregion IBox

        #region Eventos

            #region Eventos Lanzados

                #region Eventos del Box

                /// <summary>
                /// The null check lets the event fire safely when nobody has subscribed.
                /// </summary>
                public virtual void OnDataLoaded(EventArgs e)
                {
                    if(this.DataLoaded != null)
                        this.DataLoaded(this, e);
                }
           
                public virtual void OnChangeSelectedDocuments(EventArgs e)
                {
                    if(this.ChangeSelectedDocuments != null)
                        this.ChangeSelectedDocuments(this, e);
                }
            
                #endregion Eventos del Box
            #endregion Eventos Lanzados

            #region Eventos Recepcionados
                #region Buss Rule Events
                /// <summary>
                /// The operation id op selects the handling. Any id other than load, process or
                /// update leaves the progress bar open. When error is set, the message box is shown
                /// and the bar is closed, whatever op is.
                /// </summary>
                private void FinishInvoker(dynamic e, string op, Exception error)
                {
                    bool kill_progressbar = true;
                    if (error == null)
                    {
                        switch (op)
                        {
                            case ContamaticaBR.C_LOAD_ALL_DOCUMENTS:
                            {
                                List<XElement> result = e as List<XElement>;
                            
                                if (result != null)
                                {
                                    // For a result of three documents, the whole list is painted
                                    // along with the GUID of the first element. An empty list
                                    // leaves the viewer as Clean left it.
                                    if (result.Count > 0)
                                        this.xVisor.PaintDocuments(result, DocumentWraper.GetGuid(result[0]));
                                }
                                this.OnDataLoaded(new EventArgs());
                                break;
                            }
                            // After a document is processed or updated, the list is reloaded with
                            // the last filters.
                            case ContamaticaBR.C_PROCESS_DOCUMENT:
                            case ContamaticaBR.C_UPDATE_DOCUMENT:
                            {
                                this.RefreshData();
                                break;
                            }
                            default:
                            {
                                kill_progressbar = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString("Menu.MenuError_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    if (kill_progressbar)
                    {
                        this.CloseProgressBar();
                    }
                }

                /// <summary>
                /// The filters argument is only checked for null here. The viewer is cleared before
                /// the asynchronous retrieval starts, so old documents are not shown while the new
                /// ones load.
                /// </summary>
                private void LoadContent(XElement filters)
                {
                    if (filters != null &&
                        this.Parent != null)
                    {
                        this.xVisor.Clean();
                        this._contamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(this._contamaticaBR.RetrieveDocuments), ContamaticaBR.C_LOAD_ALL_DOCUMENTS);
                        this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("Proceso.Cargar_Documentos"));
                    }

                }

                /// <summary>
                /// ProcessFinish may arrive on a worker thread. In that case the method calls
                /// itself again through the control's synchronous Invoke, so the worker waits until
                /// the UI thread has handled the result. Then it unpacks Result, InvokeId and Error
                /// for FinishInvoker.
                /// </summary>
                private void FinishInvokerAsync(AsyncInvokerEventArgs e)
                {

                    if (this.InvokeRequired == true)
                    {
                        System.Windows.Forms.MethodInvoker invoker = new MethodInvoker(delegate { this.FinishInvokerAsync(e); });
                        this.Invoke(invoker);
                    }
                    else
                    {
                        this.FinishInvoker(e.Result, e.InvokeId, e.Error);
                    }
                }
                #endregion Buss Rule Events

                #region From Xvisor Events
                private void PublisherSelectDoccument(object sender, EventArgs e)
                {
                    this.OnChangeSelectedDocuments(e);
                }
                #endregion From Xvisor Events

            #endregion Eventos Recepcionados


            #region Eventos del Container
            /// <summary>
            /// Passes this panel to onEndProcess, matching the sender used in ShowProgressBar.
            /// </summary>
            public void CloseProgressBar()
            {
                if (this.onEndProcess != null) { this.onEndProcess(this); }
            }

            /// <summary>
            /// Abre la barra de progreso asignando un Mensaje a mostrar
            /// </summary>
            /// <param name="title">Mensaje a mostrar</param>
            public void ShowProgressBar(string title)
            {
                if (this.onBeginProcess != null)
                {
                    this.onBeginProcess(this, title);
                }
            }

            /// <summary>
            /// Opens the progress bar with an empty message.
            /// </summary>
            public void ShowProgressBar()
            {
                this.ShowProgressBar(string.Empty);
            }
            #endregion Eventos del Container

        #endregion Eventos
    }
}

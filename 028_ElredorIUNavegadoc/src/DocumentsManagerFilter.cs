using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.Common.Controls;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Filtro de búsqueda de documentos. 
    /// Filtra por empresa / periodo y caja
    /// </summary>
    public class DocumentsManagerFilter : UserControl
    {
        #region Campos

        /// <summary>
        /// Contenedor de componentes
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Control de empresa-periodos
        /// </summary>
        private CompanyPeriodControl CompanyPeriodControl;

        /// <summary>
        /// Separador entre el filtro de empresa-periodos y el de cajas
        /// </summary>
        protected CollapsableSplitter filtersCollapsableSplitterContainer;

        /// <summary>
        /// Control de cajas
        /// </summary>
        private BoxCollectionControl BoxCollectionControl;

        /// <summary>
        /// Datos de las empresa-periodos
        /// </summary>
        private System.Data.DataSet dsCompany;

        /// <summary>
        /// XmlElement de las cajas
        /// </summary>
        private XElement xleCajas;

        /// <summary>
        /// Estructura de nodos a filtrar
        /// </summary>
        private XElement currentNode;

        /// <summary>
        /// Estructura de los contadores
        /// </summary>
        private XElement currentNodeWithCounters;

        /// <summary>
        /// BR empresa y periodo
        /// </summary>
        private CompanyPeriodBR cpbr;

        /// <summary>
        /// Flag para resolver problema inicialización
        /// </summary>
        private bool IsInitialized;

        #endregion

        #region Constructores

        /// <summary>
        /// Constructor por defecto de la clase sin valores iniciales
        /// </summary>
        public DocumentsManagerFilter()
        {
            InitializeComponent();
            dsCompany = null;
            currentNode = null;
            currentNodeWithCounters = null;
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Determina si el filtro de empresa-periodos es de solo lectura
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                // Only the company-period tree becomes read-only; the box list stays editable.
                this.CompanyPeriodControl.ReadOnly = value;
            }
            get
            {
                return this.CompanyPeriodControl.ReadOnly;
            }
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Se produce al cambiar el filtro
        /// </summary>
        public event System.EventHandler ChangeFilter;

        /// <summary>
        /// Zona de memoria reservada para el evento "ShowCompanyPeriodContextMenu"
        /// </summary>
        public event System.EventHandler ShowCompanyPeriodContextMenu;

        #endregion

        #region Métodos

        /// <summary>
        /// Destructor de la clase
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Crea y distribuye los controles del filtro
        /// </summary>
        private void InitializeComponent()
        {
            this.filtersCollapsableSplitterContainer = new CollapsableSplitter();
            this.CompanyPeriodControl = new CompanyPeriodControl();
            this.BoxCollectionControl = new BoxCollectionControl();
            this.filtersCollapsableSplitterContainer.Panel1.SuspendLayout();
            this.filtersCollapsableSplitterContainer.Panel2.SuspendLayout();
            this.filtersCollapsableSplitterContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // filtersCollapsableSplitterContainer
            // 
            this.filtersCollapsableSplitterContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filtersCollapsableSplitterContainer.Location = new System.Drawing.Point(0, 0);
            this.filtersCollapsableSplitterContainer.Name = "filtersCollapsableSplitterContainer";
            this.filtersCollapsableSplitterContainer.Panel1.Controls.Add(this.CompanyPeriodControl);
            this.filtersCollapsableSplitterContainer.Panel2.Controls.Add(this.BoxCollectionControl);
            this.filtersCollapsableSplitterContainer.Size = new System.Drawing.Size(722, 656);
            this.filtersCollapsableSplitterContainer.SplitterDistance = 325;
            this.filtersCollapsableSplitterContainer.SplitterWidth = 3;
            this.filtersCollapsableSplitterContainer.TabIndex = 0;
            // 
            // CompanyPeriodControl
            // 
            this.CompanyPeriodControl.AllowMainNodesSelection = true;
            this.CompanyPeriodControl.AllowMultiselect = true;
            this.CompanyPeriodControl.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.CompanyPeriodControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CompanyPeriodControl.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CompanyPeriodControl.Location = new System.Drawing.Point(0, 0);
            this.CompanyPeriodControl.Name = "CompanyPeriodControl";
            this.CompanyPeriodControl.Size = new System.Drawing.Size(325, 656);
            this.CompanyPeriodControl.TabIndex = 0;
            // 
            // BoxCollectionControl
            // 
            this.BoxCollectionControl.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.BoxCollectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BoxCollectionControl.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BoxCollectionControl.Location = new System.Drawing.Point(0, 0);
            this.BoxCollectionControl.Name = "BoxCollectionControl";
            this.BoxCollectionControl.Size = new System.Drawing.Size(394, 656);
            this.BoxCollectionControl.TabIndex = 0;
            // 
            // DocumentsManagerFilter
            // 
            this.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.Controls.Add(this.filtersCollapsableSplitterContainer);
            this.Name = "DocumentsManagerFilter";
            this.Size = new System.Drawing.Size(722, 656);
            this.filtersCollapsableSplitterContainer.Panel1.ResumeLayout(false);
            this.filtersCollapsableSplitterContainer.Panel2.ResumeLayout(false);
            this.filtersCollapsableSplitterContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Inicializar los B/R
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            InitializeBRs();
            // A null filter resets both selections to the helpers' result for no filter.
            return SetFilterValues(null);
        }

        ///<summary>      
        ///Inicializar los B/R
        ///</summary>
        ///
        private bool InitializeBRs()
        {
            // SetFilterValues can also trigger this, so the flag keeps the handlers from being
            // attached twice. SetWorkingBR must run first, because SaveCompanyPeriod dereferences
            // cpbr.
            if (!IsInitialized)
            {
                // Data is loaded before the handlers are attached, so selection events raised by
                // SetData during this first load are not handled here.
                SaveCompanyPeriod();

                CompanyPeriodControl.ChangeCompanyPeriodSelected += new EventHandler(CompanyPeriod_ChangeCompanyPeriodSelected);
                CompanyPeriodControl.ShowContextMenu += new EventHandler(CompanyPeriod_ShowContextMenu);
                BoxCollectionControl.ChangeBoxSelected += new EventHandler(BoxCollectionPanel_ChangeBoxSelected);

                IsInitialized = true;
            }

            return true;
        }

        /// <summary>
        /// Método para guardar la información solicitada por el recurso, leyendo la información de las diferentes tablas relacionadas con el framework
        /// </summary>
        private bool SaveCompanyPeriod()
        {
            System.Data.DataSet dataSet = cpbr.GetCompanyPeriod(true);
            SetTwoLevelDataSource(dataSet);
            return true;
        }

        /// <summary>
        /// Método para refrescar los filtros actuales
        /// </summary>
        public void RefreshFilters()
        {
            // A snapshot is taken because events raised during the reload can replace currentNode
            // through OnChangeFilterClicked.
            XElement savedFilters = (currentNode != null) ? new XElement(currentNode) : null;

            // The box handler is detached while the data reloads, so clearing the box list does
            // not raise ChangeFilter and overwrite currentNode before the saved filter is
            // restored.
            BoxCollectionControl.ChangeBoxSelected -= BoxCollectionPanel_ChangeBoxSelected;
            SaveCompanyPeriod();
            BoxCollectionControl.ChangeBoxSelected += BoxCollectionPanel_ChangeBoxSelected;

            SetFilterValues(savedFilters);
        }

        /// <summary>
        /// Muestra los contadores de los Periodos-Empresa
        /// </summary>
        /// <param name="company_period_counters">Cantidad de Documentos de Pendientes y Enviados</param>
        public void ShowCompanyPeriodCounters(XElement company_period_counters)
        {
            CompanyPeriodControl.SetCompanyPeriodCounters(company_period_counters);
        }

        /// <summary>
        /// Muestra los contadores de las cajas
        /// </summary>
        /// <param name="company_period_boxes_counters">Cantidad de Documentos de Pendientes y Enviados</param>
        public void ShowCompanyPeriodBoxes(XElement company_period_boxes_counters)
        {
            BoxCollectionControl.SetCompanyPeriodDocumentCounters(company_period_boxes_counters);
        }

        /// <summary>
        /// Muestra los contadores de documentos al cambiar la selección del filtro.
        /// Indica la cantidad de documento en las empresas y periodos.
        /// </summary>
        /// <param name="counters_data">Datos de los contadores de documentos</param>
        //CONTADORES AL CAMBIAR LA BUSQUEDA
        public void SetCompanyPeriodCounters(XElement counters_data)
        {
            //Almaceno los datos en el gestor
            currentNodeWithCounters = counters_data;

            SetTwoLevelCounters(counters_data);

            XElement currentPeriodCompany = this.CompanyPeriodControl.GetCurrentSelection();

            SetTwoLevelCounters(counters_data, currentPeriodCompany);
        }

        /// <summary>
        /// Muestra los contadores de documentos en 2 niveles al cambiar la selección del filtro.
        /// Indica la cantidad de documento en las empresas y periodos.
        /// </summary>
        /// <param name="counters_data">Datos de los contadores de documentos</param>
        private void SetTwoLevelCounters(XElement counters_data)
        {
            // The id must match a case label in cpbr_ProcessFinish, where the finished result is
            // shown as company-period counters.
            this.cpbr.Invoke(delegate
            {
                ShowCompanyPeriodCounters(counters_data);
                return null;
            }, "SetTwoLevelCounters3");
        }

        /// <summary>
        /// Muestra los contadores de documentos en dos niveles al cambiar la selección del filtro.
        /// Indica la cantidad de documento en las empresas y periodos.
        /// </summary>
        /// <param name="counters_data"></param>
        /// <param name="currentPeriodCompany"></param>
        //AQUI SE CALCULAN LOS CONTADORES AL ELEGIR UN NUEVO ITEM
        private void SetTwoLevelCounters(XElement counters_data, XElement currentPeriodCompany)
        {
            // currentPeriodCompany is not used here. The id "SetTwoLevelCounters4" routes the
            // result to the box counters in cpbr_ProcessFinish.
            this.cpbr.Invoke(delegate
            {
                ShowCompanyPeriodBoxes(counters_data);
                return null;
            }, "SetTwoLevelCounters4");
        }

        /// <summary>
        /// Método para actualizar el filtro de busqueda
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private bool SetTwoLevelDataSource(System.Data.DataSet dataSet)
        {
            // A null DataSet keeps the previous company-periods and boxes, and the method still
            // reports true.
            if (dataSet != null)
            {
                this.dsCompany = dataSet;

                //Dejo sin datos el combo de cajas
                this.BoxCollectionControl.SetBoxes(null);

                //Actualizo la lista de empresas y periodos
                this.CompanyPeriodControl.SetData(dataSet);
            }

            return true;
        }

        /// <summary>
        /// Muestra los datos en base al filtro dado
        /// </summary>
        /// <param name="filter_values"></param>
        /// <returns></returns>
        public bool SetFilterValues(XElement filter_values)
        {
            if (!IsInitialized)
            {
                this.InitializeBRs();
            }

            // The copy keeps later edits by the caller from changing the stored filter. A null
            // filter leaves currentNode null until GetCurrentFilter or a selection change sets it.
            currentNode = (filter_values != null) ? new XElement(filter_values) : null;

            XElement companyPeriodInfo = FiltersHelper.GetCompanyPeriodInfo(filter_values);
            this.CompanyPeriodControl.SetValue(companyPeriodInfo);

            XElement boxInfo = FiltersHelper.GetFirstBoxData(filter_values);
            this.BoxCollectionControl.SetValue(boxInfo);

            return true;
        }


        /// <summary>
        /// Obtiene la estructura del filtro actual
        /// </summary>
        /// <returns></returns>
        public XElement GetCurrentFilter()
        {
            // This never returns null; with no filter it is an empty "root" element. The stored
            // instance is returned, so changes made by the caller alter the current filter.
            if (currentNode == null)
            {
                currentNode = new XElement("root");
            }

            return currentNode;
        }

        /// <summary>
        /// Determina si hay varias empresa-períodos seleccionadas
        /// </summary>
        public bool AllowMultiselect
        {
            get
            {
                return this.CompanyPeriodControl.AllowMultiselect;
            }

            set
            {
                this.CompanyPeriodControl.AllowMultiselect = value;
            }
        }

        /// <summary>
        /// Determina si se pueden seleccionar empresa-períodos sin períodos
        /// </summary>
        public bool AllowMainNodesSelection
        {
            get
            {
                return this.CompanyPeriodControl.AllowMainNodesSelection;
            }
            set
            {
                this.CompanyPeriodControl.AllowMainNodesSelection = value;
            }
        }

        /// <summary>
        /// Lanza el evento de cambio de filtro
        /// </summary>
        private void OnChangeFilterClicked()
        {
            XElement CurrentCompanyPeriod = this.CompanyPeriodControl.GetCurrentSelection();
            XElement CurrentBoxes = this.BoxCollectionControl.GetCurrentSelection();

            // The filter is rebuilt from the live selections: company-period first, then boxes.
            // Either is left out when null, so an empty root is possible.
            currentNode = new XElement("root");
            if (CurrentCompanyPeriod != null)
            {
                currentNode.Add(CurrentCompanyPeriod);
            }

            if (CurrentBoxes != null)
            {
                currentNode.Add(CurrentBoxes);
            }

            ChangeFilterEventArgs arg = new ChangeFilterEventArgs();
            arg.current_filters = currentNode;

            OnChangeFilter(arg);
        }

        /// <summary>
        /// Set the BR CompanyPeriod from de Mantenence class
        /// </summary>
        /// <param name="CompanyPeriodBRule"></param>
        public void SetWorkingBR(CompanyPeriodBR CompanyPeriodBRule)
        {
            // Each call attaches another ProcessFinish handler, so calling this twice processes
            // every result twice.
            this.cpbr = CompanyPeriodBRule;
            this.cpbr.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(cpbr_ProcessFinish);
            this.CompanyPeriodControl.SetWorkingBR(CompanyPeriodBRule);
        }

        /// <summary>
        /// Muestra el Origen de los Datos en el Periodo-Empresa
        /// </summary>
        public void ShowOrigenData()
        {
            this.CompanyPeriodControl.ShowPeriodInfo();
        }

        #endregion

        #region Eventos y Delegados

        /// <summary>
        /// Evento al realizar un cambio en el filtro
        /// </summary>        
        private void CompanyPeriod_ChangeCompanyPeriodSelected(object sender, EventArgs e)
        {
            //Obtengo la selección seleccionada
            XElement companyPeriodSelection = this.CompanyPeriodControl.GetCurrentSelection();
            //Filtro las cajas según la empresa-periodo seleccionado
            xleCajas = new XElement("cajas");

            //Cargo el XML de nuevo desde el archivo del constructor            
            XElement xlfggetcajas = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "\\XmlCompany.xml");

            //Selecciono todo el nodo de cajas
            XElement xteCajas = xlfggetcajas.XPathSelectElement("cajas");

            // Without a "cajas" node, xleCajas stays the empty element created above. Otherwise it
            // keeps the source node's attributes but none of its children.
            if (xteCajas != null)
            {
                //Creo el nodo
                xleCajas = new XElement(xteCajas);
                xleCajas.RemoveNodes();
            }

            //Obtengo si está filtrada por empresa y/o periodo
            bool filteredByCompany = FiltersHelper.IsFilteredByCompany(companyPeriodSelection);
            // The two conditions add boxes independently. Company adds boxes with
            // empresa/res_report, period adds boxes without empresa, both give the union, and
            // neither leaves the list empty.
            bool filteredByPeriod = FiltersHelper.IsFilteredByPeriod(companyPeriodSelection);

            if (filteredByCompany)
            {
                //Añado los modelos a los que pertenece la caja de modelosdocumento/modeloDocumento 
                xleCajas.Add(xlfggetcajas.XPathSelectElements("cajas/box[(empresa/res_report)]"));
            }

            if (filteredByPeriod)
            {
                //Añado todas las cajas que no tienen ningún modelo asociado
                xleCajas.Add(xlfggetcajas.XPathSelectElements("cajas/box[not(empresa)]"));
            }

            //Obtengo la selección actual
            BoxCollectionControl.ChangeBoxSelected -= BoxCollectionPanel_ChangeBoxSelected;
            XElement currentbox = BoxCollectionControl.GetCurrentSelection();
            if (currentbox != null)
            {
                // The previous box is copied before SetBoxes replaces the list, so it can still be
                // re-selected afterwards.
                currentbox = new XElement(currentbox);
            }

            //Paso la nueva lista y obtengo así las cajas que me interesan
            this.BoxCollectionControl.SetBoxes(this.xleCajas);

            //Recalculo los contadores de documentos asociados a los nuevos componentes
            SetTwoLevelCounters(this.currentNodeWithCounters, companyPeriodSelection);

            if (currentbox != null)
            {
                this.BoxCollectionControl.SetValue(currentbox);
            }
            BoxCollectionControl.ChangeBoxSelected += BoxCollectionPanel_ChangeBoxSelected;

            // One filter-change event is raised for each company-period change.
            OnChangeFilterClicked();
        }

        /// <summary>
        /// AsyncInvoker.ProcessFinish
        /// AsyncInvoker procces
        /// </summary>
        private void cpbr_ProcessFinish(Elredor.NavegaDoc.Utils.AsyncInvokerEventArgs e)
        {
            // ProcessFinish may arrive on a worker thread; Invoke runs the handler synchronously
            // on the UI thread.
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate
                {
                    this.cpbr_ProcessFinish(e);
                };
                this.Invoke(method);
            }
            else
            {
                // Errors skip the switch, so refresh stays true and every failed call shows a
                // message box, whatever its id; the default branch can only clear refresh on
                // success, where it has no effect.
                bool refresh = true;

                if (e.Error == null)
                {
                    switch (e.InvokeId)
                    {
                        case "SetTwoLevelCounters3":
                            // "as" yields null when the result is not an XElement, and the null is
                            // passed on to the control.
                            XElement company_period_counters = e.Result as XElement;
                            this.ShowCompanyPeriodCounters(company_period_counters);
                            refresh = true;
                            break;
                        case "SetTwoLevelCounters4":
                            XElement company_period_boxes_counters = e.Result as XElement;
                            this.ShowCompanyPeriodBoxes(company_period_boxes_counters);
                            refresh = true;
                            break;
                        default:
                            refresh = false;
                            break;
                    }
                }

                if (e.Error != null)
                {
                    if (refresh)
                        MessageBox.Show(e.Error.Message, Multilenguaje.Multilenguaje.GetString("LNGMasterDataDocumentTypes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Método lanzador de eventos para que pueda ser redefinido por derivación
        /// </summary>
        /// <param name="e">Contiene los datos del evento</param>
        public virtual void OnChangeFilter(ChangeFilterEventArgs e)
        {
            // The local copy stops a handler that is removed between the check and the call from
            // causing a null dereference.
            EventHandler handler = ChangeFilter;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void CompanyPeriod_ShowContextMenu(object sender, EventArgs e)
        {
            if (ShowCompanyPeriodContextMenu != null)
            {
                // The original sender, the inner control, is forwarded rather than this filter.
                ShowCompanyPeriodContextMenu(sender, e);
            }
        }

        /// <summary>
        /// Evento que se produce al hacer cambio de Caja seleccionada en el filtro
        /// </summary>        
        private void BoxCollectionPanel_ChangeBoxSelected(object sender, EventArgs e)
        {
            OnChangeFilterClicked();
        }

        #endregion

    }
}

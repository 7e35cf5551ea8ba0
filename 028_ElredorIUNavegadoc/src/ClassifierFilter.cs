using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.Common.Controls;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.IUContamatica.Forms;
using Elredor.IUContamatica.Main;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Multilenguaje;


namespace Elredor.IUNavegadoc
{
	/// <summary>
	/// Clase del filtro principal
	/// </summary>
	public class ClassifierFilter : UserControl
	{

		#region Propiedades y constructores

	    // Evento que se lanza cuando se realiza un cambio en los filtros.
        public event EventHandler ChangeFilter;

        // Evento para mostrar el contenido del control de selección de períodos y empresa.
        public event EventHandler ShowCompanyPeriodContextMenu;

        // DataSet que contiene las opciones del control de selección de períodos y empresa.
		private DataSet companyPeriodData = null;


        // XML con la definición de las cajas de los filtros.
		private XElement boxesDefinitionDoc;

        // Panel de clasificación de cajas
        private XElement boxesPanelClassification;

        // Panel de busqueda
        private XElement boxesPanelSearch;


        // XML que contiene el filtro seleccionado. Se mantiene siempre, incluso cuando hay un filtro memorizado en el control de cajas
        private XElement current_filters;

        // Flag para indicar si se ha hecho la inicializacion del control.
		private bool flagInitialize = false;

        // Controlador de negocio de empresa-período.
		private CompanyPeriodBR oCompanyPeriodBR;

        private System.ComponentModel.IContainer components = null;
        private CompanyPeriodControl companyPeriodBoxes;
        protected CollapsableSplitter filtersCollapsableSplitterContainer;
        private BoxCollectionControl panelClasification;
        private BoxCollectionControl panelSearch;

        /// <summary>
        /// 
        /// </summary>
		public ClassifierFilter()
		{
			// This must run first because the constructor uses panelSearch right after it.
			InitializeComponent();
			flagInitialize = false;
			companyPeriodData = null;
			current_filters = null;
			// The search panel starts collapsed, and the classification panel is minimized during
			// initialization.
			panelSearch.SetMode(CollapsablePanelMode.Collapsed);

			boxesDefinitionDoc = null;
            boxesPanelSearch = null;
        }

		#endregion

		#region Metodos específicos

		#region Métodos públicos

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
		public bool Initialize()
		{
			InitValues();

			SetFilterValues(null);

			return true;
		}

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
		private bool InitValues()
		{
			// This runs only once, so calling Initialize again does not subscribe the event
			// handlers twice. It still resets the filter through SetFilterValues(null).
			if (!flagInitialize)
			{
				// Recupera el documento de configuración de cajas
				// 1.Cargar el XML
                boxesDefinitionDoc = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + @"\\cfg\\DefinicionFiltro.xml");

				// 2.Buscar la parte de definición de cajas y cargarla en memoria
                boxesPanelSearch = GetBoxesPanelSearch(boxesDefinitionDoc);

                panelSearch.SetBoxes(boxesPanelSearch);

                // 4.Carga las empresas y periodos
                HandleCompanyPeriodControl();

				// 5.Establece los enganches con los eventos que usa el control de periodos y empresas y el de filtros clasificadores
                companyPeriodBoxes.ChangeCompanyPeriodSelected += new EventHandler(companyPeriodChanged);
                // The double-click is forwarded with the original sender, so subscribers see the
                // company-period control as the source, not this control.
                companyPeriodBoxes.ShowContextMenu += new EventHandler(CompanyPeriodControlItemDoubleClick);

                panelClasification.ChangeBoxSelected += new EventHandler(panelClasificationControlChanged);
                panelSearch.ChangeBoxSelected += new EventHandler(panelSearchControlChanged);

				// 6.Se establece el titulo del control no destacado
                panelClasification.SetTitle(Multilenguaje.Multilenguaje.GetString("MsgIU81"));		// "Panel de clasificación"

                panelClasification.MinimizePanel();


				// 7.Marcamos el flag de inicializacion
				flagInitialize = true;
			}

			return true;
		}

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
		private bool HandleCompanyPeriodControl()
		{
            // SetWorkingBR must have been called before Initialize or the first SetFilterValues,
            // because this dereferences oCompanyPeriodBR.
            DataSet dsTempCompanyPeriod = oCompanyPeriodBR.GetCompanyPeriod();

			// El DataSet devuelto por GetCompanyPeriod está definido en la BBDD
			SetData(dsTempCompanyPeriod);

			return true;
		}

        /// <summary>
        /// 
        /// </summary>
		public void RefreshFilters()
		{
            // Guardamos el filtro actual, porque se perderá al reasignar el DataSource de la caja de clasificación
			XElement xTempCurrentFilter = current_filters != null ? new XElement(current_filters) : null;

			// Temporalmente des sincronizamos los controles, para poder recargar los combos
            panelClasification.ChangeBoxSelected -= new EventHandler(panelClasificationControlChanged);

            // Recargamos el DataSource
            HandleCompanyPeriodControl();

			// Volvemos a sincronizar los controles
            panelClasification.ChangeBoxSelected += new EventHandler(panelClasificationControlChanged);
            
            // Reestablecemos el filtro actual
			SetFilterValues(xTempCurrentFilter);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oData"></param>
        /// <returns></returns>
		private bool SetData(DataSet oData)
		{

            // A null DataSet leaves the previous company-period data and the classification boxes
            // as they were.
            if (!Object.Equals(null, oData))
			{
                // Guardamos la información de períodos para su uso local
				companyPeriodData = oData;

                // Borramos todos los elementos seleccionados en las cajas antes de actualizarla.
                panelClasification.SetBoxes(null);

				companyPeriodBoxes.SetData(companyPeriodData);
			}
			
			return true;
		}

        /// <summary>
        /// Dado un filtro, activa la caja de filtro y carga el XML del filtro en el control que toque.
        /// </summary>
        /// <param name="filter_values"></param>
        /// <returns></returns>
		public bool SetFilterValues(XElement filter_values)
		{

			// Si no estaba inicializado, lo inicializa
			if (!flagInitialize)
			{
				InitValues();
			}

            // A copy is stored so later edits to the caller's element do not change this control's
            // filter. A null argument leaves no filter until GetCurrentFilter creates an empty
            // "Filtros" element.
            current_filters = filter_values != null ? new XElement(filter_values) : null;

            // Carga el filtro de Empresa - Período
            XElement xTempEmpresaPeriodo = FiltersHelper.GetCompanyPeriodInfo(filter_values);
            companyPeriodBoxes.SetValue((xTempEmpresaPeriodo));

            // Carga el filtro de Clasificacion
            XElement xTempValoresClasificacion = FiltersHelper.GetFirstBoxData(filter_values);
            // Box data without a "type" attribute, or no box data at all, gives none and goes to
            // the search panel. Only company and period go to the classification panel.
            BoxType filterType = GetFilterType(xTempValoresClasificacion);
            if (filterType == BoxType.general || filterType == BoxType.none)
            {
                panelSearch.SetValue((xTempValoresClasificacion));
            }
            else
            {
                panelClasification.SetValue((xTempValoresClasificacion));
            }

			return true;
		}

        /// <summary>
        /// Esta función devuelve el filtro XML actual
        /// </summary>
        /// <returns></returns>
		public XElement GetCurrentFilter()
		{
			// The returned element is the stored instance itself. After the first call it persists
			// until the next SetFilterValues or UpdateFilters.
			if (current_filters == null)
			    current_filters = new XElement("Filtros");
			return current_filters;
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="CompanyPeriodBRule"></param>
        public void SetWorkingBR(CompanyPeriodBR CompanyPeriodBRule)
        {            
            this.oCompanyPeriodBR = CompanyPeriodBRule;
           
            companyPeriodBoxes.SetWorkingBR(CompanyPeriodBRule);
        }



		#region Métodos para cambiar cajas

        /// <summary>
        /// 
        /// </summary>
        /// <param name="eBoxType"></param>
        private void UpdateFilters(BoxType eBoxType)
        {
			// 1. Carga la selección de Empresa-Período, que siempre persiste
            XElement xTempDataCompanyPeriod = companyPeriodBoxes.GetCurrentSelection();
			// The filter is rebuilt from scratch on every change. The company-period selection
			// always comes first, and the selection of the active box type comes second.
			current_filters = new XElement("Filtros");
			if (xTempDataCompanyPeriod != null)
                current_filters.Add(xTempDataCompanyPeriod);

			// 2. Carga la información del tipo de caja seleccionada, y libera la selección de las otras. Luego carga esa selección en current_filters
			XElement xTempDataFilters = null;
			// Only general reads the search panel. Company, period and none all read the
			// classification panel and clear the search selection.
			if (eBoxType == BoxType.general)
			{
                xTempDataFilters = panelSearch.GetCurrentSelection();

                // Se la seleccion en las cajas de clasificacion para evitar confusiones en el usuario
                panelClasification.ClearSelection();
			}
			else
			{
                xTempDataFilters = panelClasification.GetCurrentSelection();

                // Se la seleccion en las cajas de busqueda para evitar confusiones en el usuario
                panelSearch.ClearSelection();
			}
			if (xTempDataFilters != null)
                current_filters.Add(xTempDataFilters);

            ChangeFilterEventArgs args = new ChangeFilterEventArgs();
            // Listeners receive the same instance held in current_filters, not a copy, so changes
            // they make also change this control's filter.
            args.current_filters = current_filters;
            OnChangeFilter(args);
        }

        /// <summary>
        /// 
        /// </summary>
		public void ShowDataSource()
		{
            companyPeriodBoxes.ShowPeriodInfo();
		}

        /// <summary>
        /// 
        /// </summary>
        private void UpdateControls()
        {
            #region obtenemos los valores seleccionados del panel de seleccion Empresa/Periodo
            XElement xaux = companyPeriodBoxes.GetCurrentSelection();
            #endregion
            #region copiamos la definicion del filtro de clasificacion
            //Esto es para que cuando se aplican los filtros, seleccionados a los controles se sigan mostrando los nodos padres
            //dados de alta
            boxesPanelClassification = new XElement("BoxesDefinition");

            if (boxesDefinitionDoc != null)
            {
                XElement boxesDefinitionDocAux = System.Xml.XPath.Extensions.XPathSelectElement(boxesDefinitionDoc, "//Categories");
                if (!Object.Equals(null, boxesDefinitionDocAux))
                {
                    // The copy keeps the attributes of Categories. Its children are removed so
                    // that only the groups chosen below are added.
                    boxesPanelClassification = new XElement(boxesDefinitionDocAux);
                    boxesPanelClassification.RemoveNodes();
                }
            }
          #endregion

            #region copiamos la definición del panel de clasificación / Empresa-Periodo si aplica

            bool aux = FiltersHelper.IsFilteredByCompany(xaux);
            bool aux2 = FiltersHelper.IsFilteredByPeriod(xaux);
            // Only when company and period are both filtered does the panel get every Group under
            // a copy of Categories. If only one is filtered, the matching definition replaces it,
            // and this can be null if that element is missing. If neither is filtered, the empty
            // Categories copy stays.
            if (!aux || !aux2)
            {
                if (aux)
                    boxesPanelClassification = GetSearchBoxesPanelFilterByCompany(boxesDefinitionDoc);

                if (aux2)
                    boxesPanelClassification = GetBoxesPanelFilterByPeriod(boxesDefinitionDoc);
            }
            else
            {
                boxesPanelClassification.Add(boxesDefinitionDoc.Descendants("Group"));
            }
            #endregion


            // This reads the filter from before the company-period change, so the previous box
            // selection can be put back on the rebuilt boxes.
            XElement xTempSelectionDialog = FiltersHelper.GetFirstBoxData(current_filters);
            BoxType filterType = GetFilterType(xTempSelectionDialog);

            // Both handlers are detached while the boxes and values are reloaded, so those reloads
            // do not each call UpdateFilters. The single UpdateFilters call at the end raises
            // ChangeFilter once.
            panelClasification.ChangeBoxSelected -= new EventHandler(panelClasificationControlChanged);
            panelSearch.ChangeBoxSelected -= new EventHandler(panelSearchControlChanged);

            panelClasification.SetBoxes(boxesPanelClassification);

            switch (filterType)
            {
                case BoxType.company: 
                case BoxType.period:
                    panelClasification.SetValue(xTempSelectionDialog);
                    break;
                case BoxType.general:
                    panelSearch.SetValue(xTempSelectionDialog);
                    break;
                case BoxType.none:
                    panelSearch.SetValue(null);
                    // None is handled as general, so UpdateFilters reads the search panel and
                    // clears the classification selection.
                    filterType = BoxType.general;
                    break;
            }

            panelClasification.ChangeBoxSelected += new EventHandler(panelClasificationControlChanged);
            panelSearch.ChangeBoxSelected += new EventHandler(panelSearchControlChanged);
            UpdateFilters(filterType);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filter_desc"></param>
        /// <returns></returns>
        private BoxType GetFilterType(XElement filter_desc)
        {
            BoxType filterType = BoxType.none;

            if (filter_desc != null)
            {
                XAttribute att = filter_desc.Attribute("type");
                if (att != null)
                {
                    // The "type" value is matched to the enum names ignoring case, so "Period" and
                    // "period" both give BoxType.period. A value that matches no name makes
                    // Enum.Parse throw instead of falling back to none.
                    filterType = (BoxType)Enum.Parse(typeof(BoxType), att.Value, true);
                }
            }

            return filterType;
        }

        #region getters de los paneles

        private XElement GetBoxesPanelSearch(XElement document)
        {
            XElement result = null;
            if (!Object.Equals(null, document))
            {
                // "//" returns the first matching element anywhere in the document, or null if
                // there is none.
                result = System.Xml.XPath.Extensions.XPathSelectElement(document, "//BoxesPanelSearch");
            }
            return result;
        }

        /// <summary>
        /// Devuelve la definición de búsqueda filtrada por empresa
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private XElement GetSearchBoxesPanelFilterByCompany(XElement document)
        {
            XElement result = null;
            if (!Object.Equals(null, document))
            {
                result = System.Xml.XPath.Extensions.XPathSelectElement(document, "//BoxesFilterByCompany");
            }
            return result;
        }

        /// <summary>
        /// Devuelve la definición de búsqueda filtrada por periodo
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private XElement GetBoxesPanelFilterByPeriod(XElement document)
        {
            XElement result = null;
            if (!Object.Equals(null, document))
            {
                result = System.Xml.XPath.Extensions.XPathSelectElement(document, "//BoxesFilterByPeriod");
            }
            return result;
        }
        #endregion


        #endregion Métodos para cambiar cajas

		#region Propiedades públicas


        /// <summary>
        /// 
        /// </summary>
        public bool AllowMultiselect
        {
            get
            {
                return companyPeriodBoxes.AllowMultiselect;
            }
            set
            {
                companyPeriodBoxes.AllowMultiselect = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool AllowMainNodesSelection
        {
            get
            {
                return companyPeriodBoxes.AllowMainNodesSelection;
            }
            set
            {
                companyPeriodBoxes.AllowMainNodesSelection = value;
            }
        }

		#endregion Propiedades públicas

		#region Funciones del Componente

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnChangeFilter(ChangeFilterEventArgs e)
        {
            // If there are no subscribers, the rebuilt filter is still stored but nobody is
            // notified.
            if (ChangeFilter != null)
                ChangeFilter(this, e);
        }
       
        private void companyPeriodChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        #region funciones de eventos

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CompanyPeriodControlItemDoubleClick(object sender, EventArgs e)
        {
            if (ShowCompanyPeriodContextMenu != null)
            {
                ShowCompanyPeriodContextMenu(sender, e);
            }
         }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panelClasificationControlChanged(object sender, EventArgs e)
        {
            XElement xTemp = panelClasification.GetCurrentSelection();
            
            // A selection that is null or has no "type" gives none, and UpdateFilters handles none
            // as classification.
            UpdateFilters(GetFilterType(xTemp));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panelSearchControlChanged(object sender, EventArgs e)
        {
            // Any change in the search panel is treated as a general filter, whatever its boxes
            // contain.
            UpdateFilters(BoxType.general);
        }
        #endregion

		#endregion

		#region Diseñador de componentes

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.filtersCollapsableSplitterContainer = new CollapsableSplitter();
            this.panelSearch = new BoxCollectionControl();
            this.companyPeriodBoxes = new CompanyPeriodControl();
            this.panelClasification = new BoxCollectionControl();
            this.filtersCollapsableSplitterContainer.Panel1.SuspendLayout();
            this.filtersCollapsableSplitterContainer.Panel2.SuspendLayout();
            this.filtersCollapsableSplitterContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // filtersCollapsableSplitterContainer
            // 
            this.filtersCollapsableSplitterContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filtersCollapsableSplitterContainer.Location = new System.Drawing.Point(0, 75);
            this.filtersCollapsableSplitterContainer.Name = "filtersCollapsableSplitterContainer";
            // 
            // filtersCollapsableSplitterContainer.Panel1
            // 
            this.filtersCollapsableSplitterContainer.Panel1.Controls.Add(this.companyPeriodBoxes);
            // 
            // filtersCollapsableSplitterContainer.Panel2
            // 
            this.filtersCollapsableSplitterContainer.Panel2.Controls.Add(this.panelClasification);
            this.filtersCollapsableSplitterContainer.Size = new System.Drawing.Size(722, 581);
            this.filtersCollapsableSplitterContainer.SplitterDistance = 324;
            this.filtersCollapsableSplitterContainer.SplitterWidth = 3;
            this.filtersCollapsableSplitterContainer.TabIndex = 0;
            // 
            // panelSearch
            // 
            this.panelSearch.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.panelSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelSearch.Location = new System.Drawing.Point(0, 0);
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.Size = new System.Drawing.Size(722, 73);
            this.panelSearch.TabIndex = 1;
            // 
            // companyPeriodBoxes
            // 
            this.companyPeriodBoxes.AllowMainNodesSelection = true;
            this.companyPeriodBoxes.AllowMultiselect = true;
            this.companyPeriodBoxes.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.companyPeriodBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.companyPeriodBoxes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.companyPeriodBoxes.Location = new System.Drawing.Point(0, 0);
            this.companyPeriodBoxes.Name = "companyPeriodBoxes";
            this.companyPeriodBoxes.Size = new System.Drawing.Size(324, 581);
            this.companyPeriodBoxes.TabIndex = 0;
            // 
            // panelClasification
            // 
            this.panelClasification.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.panelClasification.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelClasification.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelClasification.Location = new System.Drawing.Point(0, 0);
            this.panelClasification.Name = "panelClasification";
            this.panelClasification.Size = new System.Drawing.Size(395, 581);
            this.panelClasification.TabIndex = 0;
            // 
            // ClassifierFilter
            // 
            this.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
            this.Controls.Add(this.panelSearch);
            this.Controls.Add(this.filtersCollapsableSplitterContainer);
            this.Name = "ClassifierFilter";
            this.Size = new System.Drawing.Size(722, 656);
            this.filtersCollapsableSplitterContainer.Panel1.ResumeLayout(false);
            this.filtersCollapsableSplitterContainer.Panel2.ResumeLayout(false);
            this.filtersCollapsableSplitterContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion

		#region Enumerados

        /// <summary>
        /// 
        /// </summary>
		public enum BoxType
		{
			/// <summary>
			/// These names must match the "type" attribute values used in the filter XML, apart
			/// from letter case.
			/// </summary>
			general,
            company,
            period,
            none
        }
        #endregion
		#endregion

		#endregion

	}
}

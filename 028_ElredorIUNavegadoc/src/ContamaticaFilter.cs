/*
 * Joins a company and period tree with a box list into one filter panel, and raises ChangeFilter
 * with both current selections. A caller hands over a CompanyPeriodBR through SetWorkingBR before
 * anything loads, since RefreshFilters skips all work without it and the counter requests call it
 * directly. Counter requests run through the rule's async invoker. The results come back through
 * HandleAsyncEvents, which moves them to the UI thread, and companyPeriodBRule_ProcessFinish
 * routes them to a child control by their invoke name. Each change of selection rebuilds the
 * current filter, asks for fresh box counters and then notifies subscribers.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using C1.Win.C1FlexGrid;
using C1.Win.C1Command;
using C1.Win.C1Ribbon;
using Multilenguaje;
using Elredor.Common.Controls;

namespace Elredor.IUNavegadoc
{
    public class ContamaticaFilter : UserControl
    {
        #region Members

        private System.ComponentModel.IContainer components = null;

        private CompanyPeriodControl company_period_control;

        protected Elredor.Common.Controls.CollapsableSplitter filtersCollapsableSplitterContainer;

        private BoxCollectionControl boxes_collection_control;

        /// <summary>
        /// Last company and period DataSet given to the company period control; null until
        /// RefreshFilters runs with a rule set.
        /// </summary>
        private DataSet _contamaticaFilters;

        private XElement _contamaticaFilter;

        /// <summary>
        /// Rebuilt on every selection change, so GetCurrentFilter returns null until the first one.
        /// </summary>
        private XElement _currentFilterXElement;

        /// <summary>
        /// Counters from the last SetCompanyPeriodCounters call, reused on each selection change;
        /// null before that call.
        /// </summary>
        private XElement _company_period_counters;

        private CompanyPeriodBR companyPeriodBRule;

        /// <summary>
        /// Guard so the two selection handlers attach only once, although InitializeFilters runs
        /// from the constructor, Initialize and SetFilterValues.
        /// </summary>
        private bool listenBoxEvent;
		#endregion

        public ContamaticaFilter()
        {
            // Child controls must exist before InitializeFilters subscribes to their events.
            InitializeComponent();
            this._contamaticaFilters = null;
            this._currentFilterXElement = null;
            this._company_period_counters = null;
            this.InitializeFilters();
            // The rule's results come on a worker thread and HandleAsyncEvents marshals them with
            // Invoke, which needs this control's window even while the filter is not shown.
            this.CreateHandle();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.filtersCollapsableSplitterContainer = new Common.Controls.CollapsableSplitter();
            this.company_period_control = new CompanyPeriodControl();
            this.boxes_collection_control = new BoxCollectionControl();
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
            // 
            // filtersCollapsableSplitterContainer.Panel1
            // 
            this.filtersCollapsableSplitterContainer.Panel1.Controls.Add(this.company_period_control);
            // 
            // filtersCollapsableSplitterContainer.Panel2
            // 
            this.filtersCollapsableSplitterContainer.Panel2.Controls.Add(this.boxes_collection_control);
            this.filtersCollapsableSplitterContainer.Size = new System.Drawing.Size(722, 656);
            this.filtersCollapsableSplitterContainer.SplitterDistance = 325;
            this.filtersCollapsableSplitterContainer.SplitterWidth = 3;
            this.filtersCollapsableSplitterContainer.TabIndex = 0;
            // 
            // company_period_control
            // 
            this.company_period_control.AllowMainNodesSelection = false;
            this.company_period_control.AllowMultiselect = false;
            this.company_period_control.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.company_period_control.Dock = System.Windows.Forms.DockStyle.Fill;
            this.company_period_control.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.company_period_control.Location = new System.Drawing.Point(0, 0);
            this.company_period_control.Name = "company_period_control";
            this.company_period_control.Size = new System.Drawing.Size(325, 656);
            this.company_period_control.TabIndex = 0;
            // 
            // boxes_collection_control
            // 
            this.boxes_collection_control.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.boxes_collection_control.Dock = System.Windows.Forms.DockStyle.Fill;
            this.boxes_collection_control.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.boxes_collection_control.Location = new System.Drawing.Point(0, 0);
            this.boxes_collection_control.Name = "boxes_collection_control";
            this.boxes_collection_control.Size = new System.Drawing.Size(394, 656);
            this.boxes_collection_control.TabIndex = 0;
            // 
            // ContamaticaFilter
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.Controls.Add(this.filtersCollapsableSplitterContainer);
            this.Name = "ContamaticaFilter";
            this.Size = new System.Drawing.Size(722, 656);
            this.filtersCollapsableSplitterContainer.Panel1.ResumeLayout(false);
            this.filtersCollapsableSplitterContainer.Panel2.ResumeLayout(false);
            this.filtersCollapsableSplitterContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Methods

        #region Event subscription methods

        public event EventHandler ChangeFilter;
		#endregion

        #region public Methods

        public XElement GetCurrentFilter()
        {
            return this._currentFilterXElement;
        }

        /// <summary>
        /// Reloads the data, then applies values taken from a null filter; the result is
        /// SetFilterValues's, which is always true.
        /// </summary>
        public bool Initialize()
        {
            InitializeFilters();
            return this.SetFilterValues(null);
        }
        #endregion

        private bool InitializeFilters()
        {
            // Does nothing here when no rule has been set yet, as in the constructor, but the
            // handlers below are still attached.
            this.RefreshFilters();

            //1)
            if (listenBoxEvent != true)
            {
                this.boxes_collection_control.ChangeBoxSelected += new EventHandler(boxes_collection_control_ChangeBoxSelected);
                this.company_period_control.ChangeCompanyPeriodSelected += new EventHandler(company_period_control_ChangeCompanyPeriodSelected);
                listenBoxEvent = true;
            }

            return true;
        }

        public void RefreshFilters()
        {
            if(companyPeriodBRule != null)
            {
                DataSet tempData = companyPeriodBRule.GetCompanyPeriod();
                // Read before the box list is reset, so the same selection can be reapplied after
                // Boxes.xml is reloaded.
                XElement tempCurrentCollectionSelection = this.boxes_collection_control.GetCurrentSelection();
                this.SetContamaticaFilters(tempData);

                //Guardar valor seleccionado
                XElement tempBoxes = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "Media\\Boxes.xml");

                // Boxes.xml is read again from the Media folder under the application base
                // directory on every refresh; XElement.Load throws if it is missing.
                this.boxes_collection_control.SetBoxes(tempBoxes);

                //Persistir valor seleccionado
                this.boxes_collection_control.SetValue(tempCurrentCollectionSelection);

            }      
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="company_period_counters"></param>
        public void ShowCompanyPeriodContamaticaCounters(XElement company_period_counters)
        {
            this.company_period_control.SetCompanyPeriodCounters(company_period_counters);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="company_period_boxes_counters"></param>
        public void ShowCompanyPeriodContamaticaBoxes(XElement company_period_boxes_counters)
        {
            this.boxes_collection_control.SetCompanyPeriodDocumentCounters(company_period_boxes_counters);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="counters_data"></param>
        public void SetCompanyPeriodCounters(XElement counters_data)
        {
            //4) Guardo los valores
            this._company_period_counters = counters_data;
            
            //5) Mostrar los valores
            this.SetContamaticaFilters(counters_data);
            //6) Pido que marque lo seleccionado previamente
            XElement companyPeriodSelection = this.company_period_control.GetCurrentSelection();
            // Box counters are requested for the company period that is selected now, so they
            // match what the user sees.
            this.SetContamaticaFilters(counters_data, companyPeriodSelection);
        }

        private void SetContamaticaFilters(XElement counters_data)
        {
            // The tag string is what companyPeriodBRule_ProcessFinish switches on; if either side
            // is renamed, the result is dropped with no error shown.
            this.companyPeriodBRule.Invoke(new AsyncInvoker.MethodInvoker(delegate
            {
                return this.companyPeriodBRule.GetCompanyPeriodWithCounters(counters_data);
            }), "GetDocumentPeriodWithCounters");

        }
       
        private void SetContamaticaFilters(XElement counters_data, XElement admin_selected)
        {
            this.companyPeriodBRule.Invoke(new AsyncInvoker.MethodInvoker(delegate
            {
                // Only the selected company period is sent; the request is tagged for the boxes
                // case of the finish handler.
                return this.companyPeriodBRule.GetCompanyPeriodBoxesCounters(admin_selected);
            }), "GetCompanyPeriodBoxesCounters");
        }

        private bool SetContamaticaFilters(DataSet contamatica_filters)
        {
            // A null DataSet leaves the earlier data in place; the method returns true either way.
            if(contamatica_filters != null)
            {
                this._contamaticaFilters = contamatica_filters;
                // The box list is emptied before the new company period data goes in.
                this.boxes_collection_control.SetBoxes(null);
                this.company_period_control.SetData(contamatica_filters);
            }
            return true;
        }  

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filter_values"></param>
        /// <returns></returns>
        public bool SetFilterValues(XElement filter_values)
        {
            // Loads the filter data first when neither field holds any.
            if(this._contamaticaFilters == null &&  this._contamaticaFilter == null)
            {
                InitializeFilters();
            }
            //1)
            XElement tempAdmin = FiltersHelper.GetCompanyPeriodInfo(filter_values);
            this.company_period_control.SetValue(tempAdmin);

            //2)
            XElement tempCollectionValue = FiltersHelper.GetFirstBoxData(filter_values);
            this.boxes_collection_control.SetValue(tempCollectionValue);

            return true;
        }

        private void EmitCurrentFilterEventChange()
        {
            // A new element each time, so a filter already handed to subscribers is not changed
            // later. With both selections it holds the company period element and then the box
            // element; with neither it is an empty filters element.
            this._currentFilterXElement = new XElement("filters");
            
            XElement tempAdmin = this.company_period_control.GetCurrentSelection();
            XElement tempCollectionFilters = this.boxes_collection_control.GetCurrentSelection();
            
            if(tempAdmin != null)
            {
                this._currentFilterXElement.Add(tempAdmin);
            }
            if(tempCollectionFilters != null)
            {
                this._currentFilterXElement.Add(tempCollectionFilters);
            }
            // Uses the stored counters, which are still null if SetCompanyPeriodCounters has not
            // run; the request itself needs the rule from SetWorkingBR.
            this.SetContamaticaFilters(this._company_period_counters, tempAdmin);

            // ChangeFilter is an EventHandler, so subscribers must cast the args to
            // ChangeFilterEventArgs to reach current_filters.
            ChangeFilterEventArgs args = new ChangeFilterEventArgs();
            args.current_filters = this._currentFilterXElement;
            this.OnChangeFilter(args);
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="CompanyPeriodBRule"></param>
        public void SetWorkingBR(CompanyPeriodBR CompanyPeriodBRule)
        {
            this.companyPeriodBRule = CompanyPeriodBRule;
            // Every call adds one more ProcessFinish subscription.
            this.companyPeriodBRule.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(HandleAsyncEvents);
            this.company_period_control.SetWorkingBR(CompanyPeriodBRule);
        }

        private void companyPeriodBRule_ProcessFinish(object sender, string invoke_name, Exception error)
        {
            // Becomes false only for an unknown invoke name, which keeps that error from being
            // shown.
            bool customMessage = true;
            if (error == null)
            {
                switch (invoke_name)
                {

                    case "GetDocumentPeriodWithCounters":

                        // The async result arrives as sender; if it is not an XElement, `as`
                        // passes null on to the control.
                        var company_period_counters = sender as XElement;
                        this.ShowCompanyPeriodContamaticaCounters(company_period_counters);
                        customMessage = true;
                        break;

                    case "GetCompanyPeriodBoxesCounters":

                        var company_period_boxes_counters = sender as XElement;
                        this.ShowCompanyPeriodContamaticaBoxes(company_period_boxes_counters);
                        customMessage = true;
                        break;

                    default:
                            customMessage = false;
                        break;
                }
            }
            // On error the switch is skipped, so no result is shown; only the message box appears,
            // and only for known invoke names.
            if (error != null)
            {
                if (customMessage)
                {
                    MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region Virtual On methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnChangeFilter(ChangeFilterEventArgs e)
        {
            // Virtual, so a subclass can intercept or replace the notification.
            if(ChangeFilter != null)
            {
                ChangeFilter(this, e);
            }
        }
        #endregion

        #region Events

        #region By Controls


        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filter_active_box_Controls_ShowPanelClicked(object sender, EventArgs e)
        {
             // Any sender other than the company period control opens the box panel.
             if(sender == this.company_period_control)
            {
                this.filtersCollapsableSplitterContainer.Panel1Collapsed = false;
            }
            else
            {
                this.filtersCollapsableSplitterContainer.Panel2Collapsed = false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filter_active_box_Controls_HidePanelClicked(object sender, EventArgs e)
        {
            // Same sender test as the show handler: the company period control collapses Panel1,
            // and any other sender collapses Panel2.
            if(sender == this.company_period_control)
            {
                this.filtersCollapsableSplitterContainer.Panel1Collapsed = true;
            }
            else 
            {
                this.filtersCollapsableSplitterContainer.Panel2Collapsed = true;
            }    
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void company_period_control_ChangeCompanyPeriodSelected(object sender, EventArgs e)
        {
            // A change in either child control follows the same path, so both selections are
            // always sent together.
            this.EmitCurrentFilterEventChange();
        }

        private void boxes_collection_control_ChangeBoxSelected(object sender, EventArgs e)
        {
            this.EmitCurrentFilterEventChange();
        }



        private void HandleAsyncEvents(AsyncInvokerEventArgs args)
        {
            // Invoke blocks the worker until the handler finishes on the UI thread; the return
            // keeps the handler from running twice.
            if (this.InvokeRequired)
            {
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    this.companyPeriodBRule_ProcessFinish(args.Result, args.InvokeId, args.Error);
                });
                return;
            }
            this.companyPeriodBRule_ProcessFinish(args.Result, args.InvokeId, args.Error);
        }
        #endregion
		#endregion
        #endregion
    }
}

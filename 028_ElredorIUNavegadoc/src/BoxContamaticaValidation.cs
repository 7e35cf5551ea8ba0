/*
 * Hosts a three-pane screen: a document grid, a viewer showing the current document, and an
 * accounting grid that shows entries as a tree with subtotals. Loading, verifying, exporting,
 * renumbering and recalculating each queue a delegate with `m_contamatica_br.Invoke` under a
 * string id and raise `onBeginProcess`. `m_contamatica_br_ProcessFinish` moves each completion to
 * the UI thread, and `Manager` switches on the id: it usually refreshes the grid and then raises
 * `onEndProcess`. `m_filter`, `m_selected_document_guid_to_show` and `m_working_document` are the
 * shared state that ties the grid, the viewer and the editors together. `SetWorkingBussinesRule`
 * must run before `SetFilter`, `RefreshData` or any action, because they all dereference
 * `m_contamatica_br`.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Multilenguaje;
using Elredor.NavegaDoc;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using static Elredor.NavegaDoc.Data.TablasNavegadoc;
using Elredor.NavegaDoc.Utils;
using Elredor.Common.Controls;
using Elredor.Import_Export;
using Elredor.Import_Export.Wizard;
using Elredor.Interfaces.IBatchManager;

using C1.Win.C1FlexGrid;
using C1.Win.C1Command;
using Elredor.ContamaticaUtils;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Acts as an `IDocumentsProcessHost`: the host embeds it through `GetControl`, feeds it a
    /// business rule, a user profile and a filter, and listens to its progress and selection
    /// events.
    /// </summary>
    public class BoxContamaticaValidation : System.Windows.Forms.UserControl, IDocumentsProcessHost
    {
        /// <summary>
        /// Designer container, released in `Dispose`; it stays null unless the designer adds
        /// components to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Elredor.Common.Controls.CollapsableSplitter spcArea1Area2;
        private C1.Win.C1FlexGrid.C1FlexGrid gridEDocs;
        private Elredor.Common.Controls.CollapsablePanel colPnlOperation;
        private Elredor.Common.Controls.CollapsablePanel colPnlDocuments;
        /// <summary>
        /// Viewer that holds at most the one document that `LoadParsedDocument` loads; its first
        /// document is read back to decide whether a reload is needed.
        /// </summary>
        private Elredor.Controls.xVisor xVisModuleCmtca;
        private Elredor.Common.Controls.CollapsableSplitter spcArea1Area;
        private Elredor.Common.Controls.CollapsablePanel colPnlContabilizacion;
        /// <summary>
        /// Accounting grid bound to the `DataTable` from `GetAccountingEntries`;
        /// `SetGridContabilidadColumns` groups it into a tree with subtotal node rows.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid gridContabilidad;

        private CompanyPeriodBR m_companyperiod_br;
        /// <summary>
        /// Business rule that runs every background operation and raises `ProcessFinish`; it is
        /// assigned only by `SetWorkingBussinesRule`, so it is null until then.
        /// </summary>
        private ContamaticaBR m_contamatica_br;
        /// <summary>
        /// Passed to the invoice editor, and used by `RefreshDocumentsAccountingInfo` to recompute
        /// accounting data for Master-source documents after a portable export.
        /// </summary>
        private ContabilizadorQDocs m_contabilizador_qdocs_business_rule;
        private Elredor.Interfaces.IBatchManager.IBatchManager m_contamatica_batch_manager;
        /// <summary>
        /// Passed to status updates and editors; `MulticheckPrepareRecalcularAsientos` dereferences
        /// it, so `SetUserProfile` must run before a recalculation.
        /// </summary>
        private UserProfile m_current_user_profile = null;
        /// <summary>
        /// The document currently shown in the viewer, set by `LoadParsedDocument`; the
        /// double-click editors read it, and they do nothing useful while it is null.
        /// </summary>
        private XElement m_working_document = null;
        /// <summary>
        /// Filter element set by `SetFilter`; `RefreshData` does nothing while it is null, and the
        /// `FiltersHelper` calls read the source type, periods and software from it.
        /// </summary>
        private XElement m_filter = null;
        /// <summary>
        /// Image map for the `Dt_aDCTipo` column, keyed by the integer values stored in that
        /// column.
        /// </summary>
        private Hashtable m_recepcionOrEmission;
        /// <summary>
        /// Image map for the `Dt_rcAccountingEntryStatus` column, keyed by `AccountingEntryStatus`
        /// values.
        /// </summary>
        private Hashtable m_inforeqErrores;
        /// <summary>
        /// Image map for the `Dt_DocumentVerification` column, keyed by `MetadataState` values;
        /// null entries make those values show no image.
        /// </summary>
        private Hashtable m_estadoMetadatos;

        /// <summary>
        /// Backing delegate for `DataLoaded`, changed only through the compare-and-swap accessors
        /// below and raised by `OnDataLoaded`.
        /// </summary>
        private EventHandler m_dataLoaded;
        /// <summary>
        /// Backing delegate for `ChangeSelectedDocuments`, raised by `OnChangeSelectedDocuments`.
        /// </summary>
        private EventHandler m_ChangeSelectedDocuments;


        //Eventos asignables desde la aplicación
        private BeginProcess mBeginProcess;
        /// <summary>
        /// `ShowProgressBar` raises `mBeginProcess` with a title and `CloseProgressBar` raises
        /// `mEndProcess`; each is skipped when no handler is attached.
        /// </summary>
        private EndProcess mEndProcess;

        /// <summary>
        /// GUID that should be selected after the next grid reload. `SetSelectedDocument` and
        /// `LoadParsedDocument` set it, and `gridEDocs_SelChange` compares it to the cursor row to
        /// choose between a full reload and an accounting-only reload.
        /// </summary>
        private String m_selected_document_guid_to_show;
        /// <summary>
        /// Computed from the filter in `SetFilter`. It collapses or shows the accounting pane,
        /// decides whether the context menu offers recalculation, and picks the export branch for
        /// non-Instance sources.
        /// </summary>
        private Boolean m_has_current_filtered_period_accounting_data;
        /// <summary>
        /// Perfil actual de la aplicación
        /// </summary>
        private NavegadocProfile m_appProfile = null;
        /// <summary>
        /// Rebuilt on every right-click by `CreateContextMenu`, so the Recalcular item always
        /// follows the current filter flag.
        /// </summary>
        private C1ContextMenu m_ContextMenu;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Fila abierta actual del tooltip
        /// </summary>
        private Row m_currentToolTipRow;

        /// <summary>
        /// Signature matching `RefreshData`, so that method can marshal itself onto the UI thread
        /// through `Control.Invoke`.
        /// </summary>
        private delegate bool RefreshDelegate();

        /// <summary>
        /// Crea una nueva instancia de la clase BoxContamaticaValidation
        /// </summary>
        /// <param name="contamatica_batch_manager">Gestor de lotes</param>
        /// <param name="companyperiod_br">Regla de negocio de empresas y periodos</param>
        /// <param name="contabilizador_qdocs_business_rule">Regla de negocio de contabilización</param>
        /// <param name="appProfile">Perfil de la aplicación</param>
        public BoxContamaticaValidation(Elredor.Interfaces.IBatchManager.IBatchManager contamatica_batch_manager
                                        , CompanyPeriodBR companyperiod_br
                                        , ContabilizadorQDocs contabilizador_qdocs_business_rule
                                        , NavegadocProfile appProfile)
        {
            // Must run first: every following line uses grids and panels that
            // `InitializeComponent` creates.
            this.InitializeComponent();

            this.m_current_user_profile = null;
            m_contabilizador_qdocs_business_rule = contabilizador_qdocs_business_rule;
            this.m_contamatica_batch_manager = contamatica_batch_manager;
            m_companyperiod_br = companyperiod_br;

            // The batch manager is optional. When it is present, the end of each batch triggers
            // `RefreshData` through `m_batch_manager_FinProcesoLote`.
            if (this.m_contamatica_batch_manager != null)
                this.m_contamatica_batch_manager.FinProcesoLote += new EventHandler<ArgumentosGestorLoteCambioLote>(m_batch_manager_FinProcesoLote);

            // Keys 2 and 3 share the same icon; a value with no key in the map shows no image.
            m_recepcionOrEmission = new Hashtable();
            m_recepcionOrEmission.Add(1, Properties.Resources.IconGreen);
            m_recepcionOrEmission.Add(2, Properties.Resources.IconYellow);
            m_recepcionOrEmission.Add(3, Properties.Resources.IconYellow);
            m_recepcionOrEmission.Add(4, Properties.Resources.IconWarning);

            // `InCorrect` and `Correct` map to null on purpose, so only the `Doubtful` state shows
            // an icon in the verification column.
            m_estadoMetadatos = new Hashtable();
            m_estadoMetadatos.Add((int)DocumentEnums.MetadataState.InCorrect, null);
            m_estadoMetadatos.Add((int)DocumentEnums.MetadataState.Correct, null);
            m_estadoMetadatos.Add((int)DocumentEnums.MetadataState.Doubtful, Properties.Resources.IconDoubtful);

            // Maps each accounting-entry status to the icon shown in the status column of the
            // document grid.
            m_inforeqErrores = new Hashtable();
            m_inforeqErrores.Add((int)AccountingEntryStatus.OK, Properties.Resources.IconGreen); //OK
            m_inforeqErrores.Add((int)AccountingEntryStatus.OK_SUPEROR_UMBRAL, Properties.Resources.IconYellow);//OK, pero superar umbral
            m_inforeqErrores.Add((int)AccountingEntryStatus.KO, Properties.Resources.IconRed);//KO, no cumple alguna regla
            m_inforeqErrores.Add((int)AccountingEntryStatus.ERROR_SEMANTICO, Properties.Resources.IconWarning);//Error contable

            // Panel titles come from the translation table, so they follow the current language
            // when the control is built.
            this.colPnlContabilizacion.SetTitle(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.REGISTERED_ACCOUNTING_ENTRIES));
            this.colPnlDocuments.SetTitle(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.COLPNLDOCUMENTS_TITLE));
            this.colPnlOperation.SetTitle(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.VERIFY_DOCUMENTS));

            // Grid events are wired here rather than in the designer. `SelectionMode` `ListBox`
            // overrides the designer's `Row` mode, which allows the multi-row selection that the
            // `Rows.Selected` branches of the row getters rely on.
            this.gridEDocs.SelChange += new System.EventHandler(this.gridEDocs_SelChange);
            this.gridEDocs.DoubleClick += new System.EventHandler(this.gridEDocs_DoubleClick);
            this.gridEDocs.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridEDocs_KeyUp);
            this.gridEDocs.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.gridEDocs.MouseMove += new MouseEventHandler(gridEDocs_MouseMove);
            this.gridContabilidad.DoubleClick += new EventHandler(gridAccounting_DoubleClick);

            // Starts with no remembered selection, so the first `SetSelectedDocument` after a load
            // falls back to the first row.
            m_selected_document_guid_to_show = null;

            this.m_appProfile = appProfile;
            this.toolTip = new System.Windows.Forms.ToolTip();
            this.m_currentToolTipRow = null;
            // Right-click opens the context menu; the mouse-down handler rebuilds it each time.
            this.gridEDocs.MouseDown += new MouseEventHandler(gridEDocs_MouseDown);
        }


        /// <summary>
        /// Limpia los recursos que esté usando la distinta instancia
        /// </summary>
        /// <param name="disposing">Si es true indica que hay que liberar el código no administrable</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed designer components are released here; the event subscriptions made in
            // the constructor are not removed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoxContamaticaValidation));
            this.spcArea1Area2 = new Elredor.Common.Controls.CollapsableSplitter();
            this.spcArea1Area = new Elredor.Common.Controls.CollapsableSplitter();
            this.colPnlDocuments = new Elredor.Common.Controls.CollapsablePanel();
            this.gridEDocs = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.colPnlContabilizacion = new Elredor.Common.Controls.CollapsablePanel();
            this.gridContabilidad = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.colPnlOperation = new Elredor.Common.Controls.CollapsablePanel();
            this.xVisModuleCmtca = new Elredor.Controls.xVisor();
            this.spcArea1Area2.Panel1.SuspendLayout();
            this.spcArea1Area2.Panel2.SuspendLayout();
            this.spcArea1Area2.SuspendLayout();
            this.spcArea1Area.Panel1.SuspendLayout();
            this.spcArea1Area.Panel2.SuspendLayout();
            this.spcArea1Area.SuspendLayout();
            this.colPnlDocuments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEDocs)).BeginInit();
            this.colPnlContabilizacion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridContabilidad)).BeginInit();
            this.colPnlOperation.SuspendLayout();
            this.SuspendLayout();
            // 
            // spcArea1Area2
            // 
            this.spcArea1Area2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcArea1Area2.Location = new System.Drawing.Point(0, 0);
            this.spcArea1Area2.Name = "spcArea1Area2";
            // 
            // spcArea1Area2.Panel1
            // 
            this.spcArea1Area2.Panel1.Controls.Add(this.spcArea1Area);
            // 
            // spcArea1Area2.Panel2
            // 
            this.spcArea1Area2.Panel2.Controls.Add(this.colPnlOperation);
            this.spcArea1Area2.Size = new System.Drawing.Size(1003, 634);
            this.spcArea1Area2.SplitterDistance = 506;
            this.spcArea1Area2.SplitterWidth = 3;
            this.spcArea1Area2.TabIndex = 0;
            // 
            // spcArea1Area
            // 
            this.spcArea1Area.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcArea1Area.Location = new System.Drawing.Point(0, 0);
            this.spcArea1Area.Name = "spcArea1Area";
            this.spcArea1Area.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spcArea1Area.Panel1
            // 
            this.spcArea1Area.Panel1.Controls.Add(this.colPnlDocuments);
            // 
            // spcArea1Area.Panel2
            // 
            this.spcArea1Area.Panel2.Controls.Add(this.colPnlContabilizacion);
            this.spcArea1Area.Size = new System.Drawing.Size(506, 634);
            this.spcArea1Area.SplitterDistance = 316;
            this.spcArea1Area.SplitterWidth = 3;
            this.spcArea1Area.TabIndex = 10;
            // 
            // colPnlDocuments
            // 
            this.colPnlDocuments.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.colPnlDocuments.Controls.Add(this.gridEDocs);
            this.colPnlDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colPnlDocuments.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colPnlDocuments.Location = new System.Drawing.Point(0, 0);
            this.colPnlDocuments.Name = "colPnlDocuments";
            this.colPnlDocuments.Size = new System.Drawing.Size(506, 316);
            this.colPnlDocuments.TabIndex = 0;
            // 
            // gridEDocs
            // 
            this.gridEDocs.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.gridEDocs.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.gridEDocs.AllowEditing = false;
            this.gridEDocs.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.gridEDocs.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.gridEDocs.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridEDocs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEDocs.ExtendLastCol = true;
            this.gridEDocs.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.gridEDocs.Location = new System.Drawing.Point(0, 0);
            this.gridEDocs.Name = "gridEDocs";
            this.gridEDocs.Rows.Count = 1;
            this.gridEDocs.Rows.DefaultSize = 18;
            this.gridEDocs.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.gridEDocs.Size = new System.Drawing.Size(506, 316);
            this.gridEDocs.StyleInfo = resources.GetString("gridEDocs.StyleInfo");
            this.gridEDocs.TabIndex = 9;
            // 
            // colPnlContabilizacion
            // 
            this.colPnlContabilizacion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.colPnlContabilizacion.Controls.Add(this.gridContabilidad);
            this.colPnlContabilizacion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colPnlContabilizacion.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colPnlContabilizacion.Location = new System.Drawing.Point(0, 0);
            this.colPnlContabilizacion.Name = "colPnlContabilizacion";
            this.colPnlContabilizacion.Size = new System.Drawing.Size(506, 315);
            this.colPnlContabilizacion.TabIndex = 0;
            // 
            // gridContabilidad
            // 
            this.gridContabilidad.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.gridContabilidad.AllowEditing = false;
            this.gridContabilidad.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.gridContabilidad.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.gridContabilidad.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridContabilidad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridContabilidad.ExtendLastCol = true;
            this.gridContabilidad.Location = new System.Drawing.Point(0, 0);
            this.gridContabilidad.Name = "gridContabilidad";
            this.gridContabilidad.Rows.Count = 1;
            this.gridContabilidad.Rows.DefaultSize = 18;
            this.gridContabilidad.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.gridContabilidad.Size = new System.Drawing.Size(506, 315);
            this.gridContabilidad.StyleInfo = resources.GetString("gridContabilidad.StyleInfo");
            this.gridContabilidad.TabIndex = 9;
            // 
            // colPnlOperation
            // 
            this.colPnlOperation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.colPnlOperation.Controls.Add(this.xVisModuleCmtca);
            this.colPnlOperation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colPnlOperation.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colPnlOperation.Location = new System.Drawing.Point(0, 0);
            this.colPnlOperation.Name = "colPnlOperation";
            this.colPnlOperation.Size = new System.Drawing.Size(494, 634);
            this.colPnlOperation.TabIndex = 1;
            // 
            // xVisModuleCmtca
            // 
            this.xVisModuleCmtca.ActiveDocument = null;
            this.xVisModuleCmtca.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.xVisModuleCmtca.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xVisModuleCmtca.Location = new System.Drawing.Point(0, 0);
            this.xVisModuleCmtca.Name = "xVisModuleCmtca";
            this.xVisModuleCmtca.Size = new System.Drawing.Size(494, 634);
            this.xVisModuleCmtca.TabIndex = 5;
            // 
            // BoxContamaticaValidation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.Controls.Add(this.spcArea1Area2);
            this.Name = "BoxContamaticaValidation";
            this.Size = new System.Drawing.Size(1003, 634);
            this.spcArea1Area2.Panel1.ResumeLayout(false);
            this.spcArea1Area2.Panel2.ResumeLayout(false);
            this.spcArea1Area2.ResumeLayout(false);
            this.spcArea1Area.Panel1.ResumeLayout(false);
            this.spcArea1Area.Panel2.ResumeLayout(false);
            this.spcArea1Area.ResumeLayout(false);
            this.colPnlDocuments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEDocs)).EndInit();
            this.colPnlContabilizacion.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridContabilidad)).EndInit();
            this.colPnlOperation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        
        #region DataLoaded
        /// <summary>
        /// Custom accessors keep the subscriber list in `m_dataLoaded` and change it without a
        /// lock.
        /// </summary>
        public event EventHandler DataLoaded
        {
            add
            {
                EventHandler currentEvents;
                EventHandler expectedEvents;

                // Lock-free update: read the current list, build a new combined delegate, and
                // publish it only if the field still holds what was read; otherwise loop and
                // rebuild.
                do
                {
                    currentEvents = m_dataLoaded;
                    EventHandler newEvents = (EventHandler)Delegate.Combine(currentEvents, value);
                    // `CompareExchange` returns the value that was in the field. If it differs
                    // from `currentEvents`, another thread changed the list between the read and
                    // the swap, so the loop retries with the fresh value.
                    expectedEvents = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_dataLoaded,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
            // Mirrors `add`, using `Delegate.Remove`; removing a handler that was never added
            // leaves the list unchanged and the swap still succeeds.
            remove
            {
                EventHandler currentEvents;
                EventHandler expectedEvents;

                do
                {
                    currentEvents = m_dataLoaded;
                    EventHandler newEvents = (EventHandler)Delegate.Remove(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_dataLoaded,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
        }
        #endregion

        #region Cambio de los documentos seleccionados
        /// <summary>
        /// Evento disparado cuando cambia la selección de los documentos
        /// </summary>
        public event EventHandler ChangeSelectedDocuments
        {
            // Same compare-and-swap pattern as `DataLoaded`, applied to
            // `m_ChangeSelectedDocuments`.
            add
            {
                EventHandler currentEvents;
                EventHandler expectedEvents;

                do
                {
                    currentEvents = m_ChangeSelectedDocuments;
                    EventHandler newEvents = (EventHandler)Delegate.Combine(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_ChangeSelectedDocuments,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
            // Mirrors `add` with `Delegate.Remove`; the loop ends once the swap sees an unchanged
            // field.
            remove
            {
                EventHandler currentEvents;
                EventHandler expectedEvents;

                do
                {
                    currentEvents = m_ChangeSelectedDocuments;
                    EventHandler newEvents = (EventHandler)Delegate.Remove(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_ChangeSelectedDocuments,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
        }
        #endregion

        /// <summary>
        /// Inicio de un procedimiento
        /// </summary>
        public event BeginProcess onBeginProcess
        {
            // Subscribers receive the control and a title each time a background operation is
            // queued through `ShowProgressBar`.
            add
            {
                BeginProcess currentEvents;
                BeginProcess expectedEvents;

                do
                {
                    currentEvents = mBeginProcess;
                    BeginProcess newEvents = (BeginProcess)Delegate.Combine(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<BeginProcess>(ref mBeginProcess,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
            // Removal uses the same retry loop, so a concurrent `add` is not lost.
            remove
            {
                BeginProcess currentEvents;
                BeginProcess expectedEvents;

                do
                {
                    currentEvents = mBeginProcess;
                    BeginProcess newEvents = (BeginProcess)Delegate.Remove(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<BeginProcess>(ref mBeginProcess,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
        }

        /// <summary>
        /// Finalización de un procedimiento
        /// </summary>
        public event EndProcess onEndProcess
        {
            // Subscribers are told that the operation has ended; `Manager` raises this after most
            // completions and after errors.
            add
            {
                EndProcess currentEvents;
                EndProcess expectedEvents;

                do
                {
                    currentEvents = mEndProcess;
                    EndProcess newEvents = (EndProcess)Delegate.Combine(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<EndProcess>(ref mEndProcess,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
            // Same retry-until-unchanged removal as the other events.
            remove
            {
                EndProcess currentEvents;
                EndProcess expectedEvents;

                do
                {
                    currentEvents = mEndProcess;
                    EndProcess newEvents = (EndProcess)Delegate.Remove(currentEvents, value);
                    expectedEvents = System.Threading.Interlocked.CompareExchange<EndProcess>(ref mEndProcess,
                                                                            newEvents,
                                                                            currentEvents);
                } while (expectedEvents != currentEvents);
            }
        }

        #region SetSelectedDocument
        /// <summary>
        /// Selecciona el documento indicado
        /// Si no esta en el listado no hace nada
        /// </summary>
        /// <param name="selected_document_guid">GUID del documento a seleccionar</param>
        public void SetSelectedDocument(string selected_document_guid)
        {
            //Lo marca como seleccionado
            Boolean selected_document_exists = false;
            // Linear scan from row 0, the fixed header, comparing each row's GUID cell with the
            // requested value. The first match selects that row at column 0 and scrolls it into
            // view; the scan stops there.
            for (int i = 0; i < gridEDocs.Rows.Count; i++)
            {
                Row row = gridEDocs.Rows[i];
                string guid = (string)row[STR.Dt_guid];
                if (selected_document_guid == guid)
                {
                    selected_document_exists = true;
                    gridEDocs.Select(i, 0, true);
                    break;
                }
            }

            // Remembering the GUID lets `Manager` reselect the same document after the grid is
            // rebound by a refresh.
            if (selected_document_exists)
            {
                //Me guardo el documento que debería estar seleccionado tras el refresco
                m_selected_document_guid_to_show = selected_document_guid;
            }
            else
            {
                // Not found, or a null GUID: forget the remembered document so the next reload
                // does not chase it.
                m_selected_document_guid_to_show = null;

                //no lo ha encontrado selecciona la primera fila
                if (gridEDocs.Rows.Count > 1)
                {
                    // `Rows.Count` greater than 1 means at least one data row below the header.
                    // Selecting row 1 raises `SelChange`, which loads the viewer and the
                    // accounting data.
                    gridEDocs.Select(1, 0);
                }
                //Fuerzo la carga de los datos
                //Por si no se ha lanzado el across
                else
                {
                    // With only the header row no `SelChange` fires, so loading is forced here. An
                    // empty selection makes `LoadParsedDocument` clear the viewer.
                    LoadSelectedDocument();
                }
            }
        }
        #endregion

        #region SetWorkingBussinesRule
        /// <summary>
        /// Asigna la regla de negocio a utilizar
        /// </summary>
        /// <param name="contamatica_business_rule">Regla de negocios a aplicar</param>
        /// <returns>Asignación correcta o no de la regla</returns>
        public Boolean SetWorkingBussinesRule(ContamaticaBR contamatica_business_rule)
        {
            // The viewer receives the same rule as its image source, so it can fetch page images
            // for documents that `LoadParsedDocument` adds.
            m_contamatica_br = contamatica_business_rule;
            xVisModuleCmtca.SetIDocumentImagesBR(contamatica_business_rule);

            //Invoker de la función
            m_contamatica_br.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(m_contamatica_br_ProcessFinish);

            // Always returns true; each call adds another `ProcessFinish` subscription to the
            // given rule.
            return true;
        }
        #endregion

        #region SetFilter
        /// <summary>
        /// Asigna el filtro de los documentos a mostrar
        /// </summary>
        /// <param name="filters">Filtro a aplicar</param>
        /// <returns>Si el filtro se asigna correctamente</returns>
        public Boolean SetFilter(XElement filters)
        {
            // Stored by reference; `RefreshData` copies it before handing it to the background
            // worker.
            m_filter = filters; 

            // The flag is computed once per filter and then read by the pane visibility, the
            // context menu and the export branches.
            m_has_current_filtered_period_accounting_data = FiltersHelper.HasCurrentFilteredPeriodAccountingData(filters);
            SetPnlContabilizacionVisibility();

            //Refresco los datos
            RefreshData();

            // Always true, even when `RefreshData` skipped the reload because the control has no
            // parent yet.
            return true;
        }


        void SetPnlContabilizacionVisibility()
        {
            // Collapses the accounting pane (Panel2) when the filtered period has no accounting
            // data, leaving the document grid at full height.
            spcArea1Area.Panel2Collapsed = !m_has_current_filtered_period_accounting_data;
        }
        #endregion
        
        /// <summary>
        /// Lets the host place this control in its layout without knowing its concrete type.
        /// </summary>
        public Control GetControl()
        {
            return this;
        }

        #region RefreshData
        /// <summary>
        /// Refresca los datos del visor
        /// </summary>
        /// <returns>Refresco correcto o no</returns>
        public Boolean RefreshData()
        {
            // Returns true without loading anything when the control is not yet parented or no
            // filter is set. A filter assigned before parenting therefore loads nothing until
            // another `RefreshData` call.
            if (this.Parent == null || m_filter == null)
                return true;

            // Called from a worker thread (for example the batch-end handler), it re-enters itself
            // synchronously on the UI thread, where the `else` branch runs.
            if (InvokeRequired)
            {
                RefreshDelegate d = new RefreshDelegate(RefreshData);
                this.Invoke(d, null);
            }
            else
            {
                // The `XElement` copy constructor deep-copies the filter, so a later `SetFilter`
                // cannot change what the worker reads.
                XElement filter = new XElement(m_filter);
                // The `DataTable` returned by the worker becomes `e.Result` in `Manager` under
                // `DataRefreshedResponse`, where it is bound to the document grid.
                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    return m_contamatica_br.GetAccountingEntries(filter);
                }), "DataRefreshedResponse");

                // Progress opens after queuing; `Manager` raises the matching `onEndProcess` once
                // the `DataRefreshedResponse` completion arrives.
                ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.MESSAGE_UPDATING_DATA));
            }

            return true;
        }
        #endregion

        #region SetUserProfile
        /// <summary>
        /// Stores the profile used by status updates, editors and recalculation options; always
        /// returns true.
        /// </summary>
        public Boolean SetUserProfile(UserProfile current_user_profile)
        {
            m_current_user_profile = current_user_profile;

            return true;
        }
        #endregion

        #region GetSelectedDocumentsGUID
        /// <summary>
        /// Retorna los GUID de los documentos seleccionados
        /// </summary>
        /// <returns>Listado de los GUID de los documentos seleccionados</returns>
        public List<string> GetSelectedDocumentsGUID()
        {
            // Reads the GUID column of the selected rows (or the cursor row) through `ToString`,
            // so the values are not trimmed.
            return GetGridDocumentsSelectedGuidDocuments(STR.Dt_guid);
        }
        #endregion

        #region GetFilteredDocumentsGUID
        /// <summary>
        /// Retorna la lista de documentos filtrados como una lista de strings
        /// </summary>
        /// <returns></returns>
        public List<string> GetFilteredDocumentsGUID()
        {
            // Runs synchronously on the caller's thread and covers every document that matches the
            // filter, not just the grid selection.
            return m_contamatica_br.GetFilteredDocumentsGUID(m_filter);
        }
        #endregion

        #region Implementacion de Lanzar Eventos
        /// <summary>
        /// Lanza el evento de carga de datos
        /// </summary>
        /// <param name="e">Los argumentos del evento</param>
        public virtual void OnDataLoaded(EventArgs e)
        {
            // Invokes `m_dataLoaded` with this control as the sender when it has subscribers.
            if (m_dataLoaded != null)
                m_dataLoaded(this,e);
        }

        /// <summary>
        /// Lanza el evento de cambio de los documentos seleccionados
        /// </summary>
        /// <param name="e">Los argumentos del evento</param>
        public virtual void OnChangeSelectedDocuments(System.EventArgs e)
        {
            // Invokes `m_ChangeSelectedDocuments` with this control as the sender when any handler
            // is attached.
            if (this.m_ChangeSelectedDocuments != null)
                this.m_ChangeSelectedDocuments(this,e);
        }
        #endregion

        /// <summary>
        /// Actualiza los estados de la contamatica con el estado pasado a los documentos seleccionados
        /// </summary>
        /// <param name="selectedGuidDocuments">Listado de documentos seleccionados</param>
        /// <param name="contamaticaStatus">Estado a actualizar</param>
        public void SetSelectedContamaticaState(List<string> selectedGuidDocuments, DocumentEnums.ContamaticaStatus contamaticaStatus)
        {
            // Only `Doubtful` is handled. Every other status returns before anything is queued, so
            // no progress is shown and no update happens.
            switch (contamaticaStatus)
            {
                case DocumentEnums.ContamaticaStatus.Doubtful:
                    // Marks the given documents `Doubtful` and saves them in the background. In
                    // `Manager`, `SetMetadatoEdocAccount` only closes the progress display and
                    // does not refresh the grid.
                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                    {
                        m_contamatica_br.UpdateMetadataStatusAndSaveDocuments(selectedGuidDocuments
                                                                    , (int)DocumentEnums.MetadataState.Doubtful
                                                                    , m_current_user_profile);

                        return true;
                    }), "SetMetadatoEdocAccount");
                    break;

                default:
                    return;
            }


            // Raised after the switch, so only the `Doubtful` path reaches it.
            ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOING_VERIFICATION));
            
        }

        #region ProcesarEDocsValidos
        /// <summary>
        /// Procesa Los EDocs que tengan los datos fiscales totalmente verificados sin que tengan un error contable
        /// </summary>
        public void ProcesarEDocsValidos()
        {
            // Considers every grid row, not just the selection, keeping only those that
            // `CanVerifyRow` accepts. Their GUIDs are trimmed before being sent.
            List<DataRow> selected_rows = GetGridDocumentsVerifiableRows();

            List<string> documentsToCheck = new List<string>();

            foreach (DataRow row in selected_rows)
            {
                documentsToCheck.Add(row[STR.Dt_guid].ToString().Trim());
            }

            // With no verifiable rows nothing is queued and no progress appears. Otherwise the
            // `SetMetadatoEdocAccountApproved` completion shows per-document results and
            // refreshes.
            if (documentsToCheck.Count > 0)
            {
                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    m_contamatica_br.UpdateMetadataStatusAndSaveDocuments(documentsToCheck
                                , (int)DocumentEnums.MetadataState.Correct
                                , m_current_user_profile);

                    return true;
                }), "SetMetadatoEdocAccountApproved");

                ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOING_VERIFICATION));
            }
        }
        #endregion

        #region VerificarEDocsSeleccionados
        public void VerificarEDocsSeleccionados()
        {
            // Same as `ProcesarEDocsValidos`, but limited to the selected rows, or the cursor row
            // when nothing is multi-selected.
            List<DataRow> selectedRows = GetGridDocumentsVerifiableSelectedRows();

            List<string> documentsToCheck = new List<string>();

            foreach (DataRow row in selectedRows)
            {
                documentsToCheck.Add(row[STR.Dt_guid].ToString().Trim());
            }

            if (documentsToCheck.Count > 0)
            {
                // Sets the metadata state to `Correct` for each verifiable selected document. The
                // worker's return value is `true` rather than a dictionary, so `Manager` shows no
                // result box for this call and only refreshes.
                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    m_contamatica_br.UpdateMetadataStatusAndSaveDocuments(documentsToCheck
                                , (int)DocumentEnums.MetadataState.Correct
                                , m_current_user_profile);

                    return true;
                }), "SetMetadatoEdocAccountApproved");

                ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOING_VERIFICATION));
            }
        }
        #endregion

        public void QuitarMarcaVerificadoEDocsSeleccionados()
        {
            // Takes every selected row regardless of its verification state; any row with a data
            // source contributes its trimmed GUID.
            List<DataRow> selectedRows = GetGridDocumentsSelectedRows();

            List<string> documentsToCheck = new List<string>();

            foreach (DataRow row in selectedRows)
            {
                documentsToCheck.Add(row[STR.Dt_guid].ToString().Trim());
            }

            if (documentsToCheck.Count > 0)
            {
                // Clears the verified mark (`Without_status`) of the selected documents. The
                // `SetMetadatoVisibleEdocViewInfo` completion triggers `RefreshData`.
                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    m_contamatica_br.UpdateVerifiedStatus(documentsToCheck
                                , DocumentEnums.Verified.Without_status);

                    return true;
                }), "SetMetadatoVisibleEdocViewInfo");

                ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOING_VERIFICATION));
            }
        }

        public void QuitarMarcaVerificadoEDocsVerificados()
        {
            // Clears the verified mark of every document matching the filter, not just the
            // selection, through `QuitarMarcaVerificadoEDocsVerificaDocs`; the same completion id
            // makes `Manager` refresh.
            m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(this.QuitarMarcaVerificadoEDocsVerificaDocs), "SetMetadatoVisibleEdocViewInfo");
            ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOING_VERIFICATION));
        }

        /// <summary>
        /// Obtiene los documentos seleccionados del grid que se pueden verificar
        /// </summary>
        /// <returns>El listado de registros seleccionados verificables</returns>
        List<DataRow> GetGridDocumentsVerifiableSelectedRows()
        {
            // With no multi-row selection it falls back to the cursor row `RowSel`. The
            // `DataRowView` overload of `CanVerifyRow` rejects a row without a data source, such
            // as the header.
            List<DataRow> vSelectRows = new List<DataRow>();
            if (this.gridEDocs.Rows.Selected.Count == 0)
            {
                if (this.gridEDocs.RowSel >= 0)
                {
                    DataRowView iRow = (DataRowView)this.gridEDocs.Rows[this.gridEDocs.RowSel].DataSource;

                    if (CanVerifyRow(iRow))
                        vSelectRows.Add(iRow.Row);
                }
            }
            else
            {
                // Multi-row selection: each selected row is filtered through the `Row` overload of
                // `CanVerifyRow`.
                foreach (Row row in this.gridEDocs.Rows.Selected)
                {
                    if (CanVerifyRow(row))
                        vSelectRows.Add(((DataRowView)row.DataSource).Row);
                }
            }
            return vSelectRows;
        }

        /// <summary>
        /// Obtiene todos los documentos del grid que se pueden verificar
        /// </summary>
        /// <returns>El listado de registros verificables
        /// </returns>
        List<DataRow> GetGridDocumentsVerifiableRows()
        {
            List<DataRow> vSelectRows = new List<DataRow>();

            // Iterates all rows including the fixed header. `CanVerifyRow` rejects the header
            // because it has no data source.
            foreach (Row row in this.gridEDocs.Rows)
            {
                if (CanVerifyRow(row))
                {
                    vSelectRows.Add(((DataRowView)row.DataSource).Row);
                }
            }

            return vSelectRows;
        }

        /// <summary>
        /// Indica si el documento es un registro válido
        /// </summary>
        /// <param name="row">Registro a validar</param>
        /// <returns>True cuando el documento es un registro válido
        /// </returns>
        bool CanVerifyRow(Row row)
        {
            // A row is verifiable only when it is data-bound and not already at
            // `Double_verification`. `Convert.ToInt32` throws on `DBNull`, so the verification and
            // metadata-state cells must hold values, and the `Dt_aCloseYear` column must exist in
            // the grid.
            if (row.DataSource != null && Convert.ToInt32(row[STR.Dt_DocumentVerification]) != (int)Elredor.NavegaDoc.Data.DocumentEnums.Verified.Double_verification)
            {
                // When the year-close column is visible, the entry must also be correct. Example:
                // metadata `Correct` with `Dt_aCloseYear` = `DBNull` gives false; metadata
                // `Correct` with `Dt_aCloseYear` = OK gives true.
                if (this.gridEDocs.Cols[STR.Dt_aCloseYear].Visible)
                {
                    //Con la columna de cierre visible, el asiento también tiene que estar correcto
                    if (Convert.ToInt32(row[STR.Dt_DocumentMetadataState]) == (int)DocumentEnums.MetadataState.Correct
                        && row[STR.Dt_aCloseYear] != DBNull.Value
                        && Convert.ToInt32(row[STR.Dt_aCloseYear]) == (int)AccountingExpertBR.AcountingEntryStatus.OK)
                    {
                        return true;
                    }
                }
                else
                {
                    //Otherwise it can be verified when the metadata state is correct
                    if (Convert.ToInt32(row[STR.Dt_DocumentMetadataState]) == (int)DocumentEnums.MetadataState.Correct)
                    {
                        return true;
                    }
                }
            }

            // Any other combination, such as metadata `Doubtful` or already double-verified, is
            // not verifiable.
            return false;
        }


        /// <summary>
        /// Indica si el documento es un registro válido
        /// </summary>
        /// <param name="row">Registro a validar</param>
        /// <returns>True cuando el documento es un registro válido
        /// </returns>
        bool CanVerifyRow(DataRowView row)
        {
            // Same rules as the `Row` overload, applied to the cursor row's `DataRowView`; a null
            // view is rejected before any column is read.
            if (row != null && Convert.ToInt32(row[STR.Dt_DocumentVerification]) != (int)Elredor.NavegaDoc.Data.DocumentEnums.Verified.Double_verification)
            {
                if (this.gridEDocs.Cols[STR.Dt_aCloseYear].Visible)
                {
                    //Con la columna de cierre visible, el asiento también tiene que estar correcto
                    if (Convert.ToInt32(row[STR.Dt_DocumentMetadataState]) == (int)DocumentEnums.MetadataState.Correct
                        && row[STR.Dt_aCloseYear] != DBNull.Value
                        && Convert.ToInt32(row[STR.Dt_aCloseYear]) == (int)AccountingExpertBR.AcountingEntryStatus.OK)
                    {
                        return true;
                    }
                }
                else
                {
                    //Otherwise it can be verified when the metadata state is correct
                    if (Convert.ToInt32(row[STR.Dt_DocumentMetadataState]) == (int)DocumentEnums.MetadataState.Correct)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Obtiene los nodos de la contabilidad seleccionados
        /// </summary>
        /// <returns>el listado los nodos de la contabilidad seleccionados
        /// </returns>
        public List<DataRow> GetGridAccountingSelectedRows()
        {
            // Same selection rule as the document grid: use the multi-row selection if there is
            // one, otherwise the cursor row. Rows without a data source are skipped.
            List<DataRow> vSelectRows = new List<DataRow>();
            // There is a selected range
            if (this.gridContabilidad.Rows.Selected.Count == 0)
            {
                // Have you selected row?
                if (this.gridContabilidad.RowSel >= 0)
                {
                    DataRowView iRow = (DataRowView)this.gridContabilidad.Rows[this.gridContabilidad.RowSel].DataSource;

                    if (iRow != null)
                        vSelectRows.Add(iRow.Row);
                }
            }
            else
            {
                foreach (Row row in this.gridContabilidad.Rows.Selected)
                {
                    if (row.DataSource != null)
                        vSelectRows.Add(((DataRowView)row.DataSource).Row);
                }
            }
            return vSelectRows;
        }

        /// <summary>
        /// Obtiene los documentos seleccionados del grid
        /// </summary>
        /// <returns>El listado de nodos seleccionados</returns>
        public List<DataRow> GetGridDocumentsSelectedRows()
        {
            // Returns the bound `DataRow`s behind the selection. A cursor row without a data
            // source, such as the header, yields an empty list.
            List<DataRow> vSelectRows = new List<DataRow>();
            // There is a selected range
            if (this.gridEDocs.Rows.Selected.Count == 0)
            {
                // Have you selected row?
                if (this.gridEDocs.RowSel >= 0)
                {
                    DataRowView iRow = (DataRowView)this.gridEDocs.Rows[this.gridEDocs.RowSel].DataSource;

                    if (iRow != null)
                        vSelectRows.Add(iRow.Row);
                }
            }
            else
            {
                foreach (Row row in this.gridEDocs.Rows.Selected)
                {
                    if(row.DataSource != null)
                        vSelectRows.Add(((DataRowView)row.DataSource).Row);
                }
            }
            return vSelectRows;
        }

        public List<DataRow> GetGridDocumentsAllRows()
        {
            // Collects every bound row in grid order; the header and any unbound rows are skipped.
            List<DataRow> vSelectRows = new List<DataRow>();
            // There is a selected range
            if (this.gridEDocs.Rows.Count == 0)
            {
                // Have you selected row?
                if (this.gridEDocs.RowSel >= 0)
                {
                    DataRowView iRow = (DataRowView)this.gridEDocs.Rows[this.gridEDocs.RowSel].DataSource;

                    if (iRow != null)
                        vSelectRows.Add(iRow.Row);
                }
            }
            else
            {
                foreach (Row row in this.gridEDocs.Rows)
                {
                    if (row.DataSource != null)
                        vSelectRows.Add(((DataRowView)row.DataSource).Row);
                }
            }
            return vSelectRows;
        }


        public void ValidarEDocSeleccionado()
        {
            // Loads the first selected document into the viewer, then opens the editor that
            // matches the filter's import source. Other source types, or an empty selection, open
            // nothing.
            List<string>  docs = GetGridDocumentsSelectedGuidDocuments();

            LoadParsedDocument(docs);

            // A null working document means there was no selection, or `GetXDocument` returned
            // nothing for a document not yet in the viewer; no editor opens then.
            if (m_working_document != null)
            {
                NavegaDocEnums.TipoOrigenImportacion import_source_type = FiltersHelper.GetImportSourceTypeFromFilter(m_filter);

                switch (import_source_type)
                {
                    // Master sources open the semantic client editor.
                    case NavegaDocEnums.TipoOrigenImportacion.Master:
                        gridDoubleClickManagerClient();
                        break;

                    // Instance sources choose the editor from the software named in the filter.
                    case NavegaDocEnums.TipoOrigenImportacion.Instance:
                        NavegaDocEnums.SoftwareGestion soft_gest = FiltersHelper.GetSoftwareSourceFromfilter(m_filter);
                        doubleClickFromContamatica(soft_gest);
                        break;
                    // Client sources open the invoice editor with its accounting parts hidden.
                    case NavegaDocEnums.TipoOrigenImportacion.Client:
                        gridDoubleClickManagerInvoice();
                        break;
                }
            }
        }


        public void ExportarDocumentosSeleccionados()
        {
            //Obtiene los registros seleccionados en el grid
            List<DataRow> selected_rows = GetGridDocumentsSelectedRows();
            // Only double-verified rows are exported. The verification cell is compared as text
            // with the enum's integer value, and trimmed GUIDs are deduplicated in insertion
            // order.
            List<string> docs = new List<string>();
            string docid;

            foreach (DataRow dr in selected_rows)
            {
                if (dr[STR.Dt_DocumentVerification].ToString() == ((int)DocumentEnums.Verified.Double_verification).ToString())
                {
                    docid = dr[STR.Dt_guid].ToString().Trim();
                    if (!docs.Contains(docid))
                        docs.Add(docid);
                }
            }

            // No double-verified rows in the selection means nothing is queued and no message is
            // shown.
            if (docs.Count > 0)
            {
                // Three paths: Instance exports fiscal data for exactly these documents;
                // otherwise, with accounting data, all entries of the filter are exported;
                // otherwise all documents of the filter are. The list only decides whether the
                // export runs at all.
                NavegaDocEnums.TipoOrigenImportacion import_source_type = FiltersHelper.GetImportSourceTypeFromFilter(m_filter);
                if (import_source_type == NavegaDocEnums.TipoOrigenImportacion.Instance)
                {
                    int period_id = 0;
                    // `TryParse` leaves `period_id` at 0 when the first period id is missing or
                    // not numeric.
                    int.TryParse(FiltersHelper.GetFirstPeriodId(m_filter), out period_id);

                    // The `ExportingRes` result goes to `Manager` under `ExportaEdocs`, which
                    // opens the export dialog.
                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                    {
                        return m_contamatica_br.ExportarDatosFiscales(m_filter, docs, period_id);
                    }), "ExportaEdocs");

                    //Muestro un mensaje de que estamos procesando
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.FILE_PROCESSING));
                }
                else if (m_has_current_filtered_period_accounting_data)
                {
                    // Exports the accounting entries for the whole filter; the selected GUIDs are
                    // not passed.
                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                    {

                        return m_contamatica_br.ExportarAsientos(m_filter);

                    }), "ExportaEdocs");

                    //Muestro un mensaje de que estamos procesando
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.ACCOUNTING_EXPORTING));
                }
                else
                {
                    // Exports all documents of the filter, independent of the selected rows.
                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                    {
                        return m_contamatica_br.ExportarDocumentos(m_filter);

                    }), "ExportaEdocs");

                    //Muestro un mensaje de que estamos procesando
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOCUMENTS_EXPORTING));
                }
            }
        }

        /// <summary>
        /// Se exportan todos los documentos del grid.
        /// </summary>
        public void ExportarTodosDocumentos()
        {
            //Obtiene todos los registros del grid
            List<DataRow> selected_rows = GetGridDocumentsAllRows();
            // Same gating as the selected-rows export, but over every bound row of the grid.
            List<string> docs = new List<string>();
            string docid;

            foreach (DataRow dr in selected_rows)
            {
                if (dr[STR.Dt_DocumentVerification].ToString() == ((int)DocumentEnums.Verified.Double_verification).ToString())
                {
                    docid = dr[STR.Dt_guid].ToString().Trim();
                    if (!docs.Contains(docid))
                        docs.Add(docid);
                }
            }

            if (docs.Count > 0)
            {
                // Same three-way choice as `ExportarDocumentosSeleccionados`; the Instance branch
                // sends the full list of double-verified GUIDs from the grid.
                NavegaDocEnums.TipoOrigenImportacion import_source_type = FiltersHelper.GetImportSourceTypeFromFilter(m_filter);
                if (import_source_type == NavegaDocEnums.TipoOrigenImportacion.Instance)
                {
                    int period_id = 0;
                    int.TryParse(FiltersHelper.GetFirstPeriodId(m_filter), out period_id);

                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                    {
                        return m_contamatica_br.ExportarDatosFiscales(m_filter, docs, period_id);
                    }), "ExportaEdocs");

                    //Muestro un mensaje de que estamos procesando
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.FILE_PROCESSING));
                }
                else if (m_has_current_filtered_period_accounting_data)
                {
                    // `ExportaDocs` does the same work as the inline delegate in the selected-rows
                    // export.
                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(this.ExportaDocs), "ExportaEdocs");

                    //Muestro un mensaje de que estamos procesando
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.ACCOUNTING_EXPORTING));
                }
                else
                {
                    // `ExportaDocsCtone` exports every document of the current filter.
                    m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(this.ExportaDocsCtone), "ExportaEdocs");

                    //Muestro un mensaje de que estamos procesando
                    ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOCUMENTS_EXPORTING));
                }
            }
        }

        /// <summary>
        /// Exporta un listado de documentos
        /// </summary>
        /// <param name="exportStream">Stream que posee los documentos a exportar</param>
        void ExportExportedDocuments(Stream exportStream, List<String> documentList)
        {
            // Rewinds seekable streams so the length check and the copy below start at the first
            // byte.
            if(exportStream.CanSeek)
                exportStream.Seek(0, SeekOrigin.Begin);
            

            // An empty result or an empty document list ends here with an information box; Master
            // sources get the "no documents" text and other sources the "no information" text.
            if (exportStream == null || exportStream.Length == 0 || documentList.Count == 0)
            {
                NavegaDocEnums.TipoOrigenImportacion import_source_type = Elredor.NavegaDoc.Utils.FiltersHelper.GetImportSourceTypeFromFilter(m_filter);
                if (import_source_type == NavegaDocEnums.TipoOrigenImportacion.Master)
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.NO_DOCS_TO_EXPORT), Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.QDOCS), MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.NO_INFORMATION_EXPORT), Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.QDOCS), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The dialog receives its own rewound memory copy of the export data.
            MemoryStream ctone_stream = new MemoryStream();
            StreamHelper.CopyStream(exportStream, ctone_stream);
            ctone_stream.Seek(0, SeekOrigin.Begin);

            // The dialog may write into this stream. A non-empty stream after the dialog closes
            // means the export was sent to the portable folder and the documents must be updated.
            MemoryStream send_to_portable_folder_stream = new MemoryStream();

            frmExportacion frm = new frmExportacion(ctone_stream, m_appProfile, send_to_portable_folder_stream);
            // Modal, so nothing below runs until the user closes the export dialog.
            frm.ShowDialog(this);

            if (send_to_portable_folder_stream.Length > 0)
            {
                // The worker works on a copy of the list and returns it as its result; under
                // `ExportPdf`, `Manager` passes that list to `RefreshDocumentsAccountingInfo`.
                List<string> exportedDocuments = new List<string>();
                foreach (string document in documentList)
                {
                    exportedDocuments.Add(document);
                }

                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    m_contamatica_br.UpdateDataFromExported(
                                                        send_to_portable_folder_stream,
                                                        exportedDocuments
                                                        );
                    return exportedDocuments;
                }), "ExportPdf");

                ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.FILE_PROCESSING));
            }

            // A form shown with `ShowDialog` is not disposed on close, so it is released
            // explicitly here.
            frm.Dispose();
        }

        /// <summary>
        /// Refresca la información contable de los documentos indicados y los guarda
        /// </summary>
        /// <param name="docs">GUIDs de los documentos</param>
        void RefreshDocumentsAccountingInfo(List<string> docs)
        {
            // A null list, for example when the result was not a `List<string>`, queues nothing.
            if (docs != null)
            {
                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    // Runs on the worker. Each document is reloaded by GUID, its accounting info
                    // is recomputed only for Master sources, and it is then saved. A failed
                    // recomputation is logged and the document is still saved.
                    foreach (string guid in docs)
                    {
                        XElement document = m_contamatica_br.GetDocumentById(guid);
                        if (FiltersHelper.GetImportSourceTypeFromFilter(m_filter) == NavegaDocEnums.TipoOrigenImportacion.Master)
                        {
                            try
                            {
                                m_contabilizador_qdocs_business_rule.RefreshDocumentAccountingInfo(document);
                            }
                            catch (Exception exception)
                            {
                                m_contamatica_br.WriteLog(exception);
                            }
                        }
                        m_contamatica_br.SaveDocument(document);
                    }
                    // Under `RefreshAccountingInfo`, `Manager` triggers `RefreshData` when this
                    // completes.
                    return true;
                }), "RefreshAccountingInfo");
            }
        }

        /// <summary>
        /// Crea el menú contextual del grid de documentos
        /// </summary>
        void CreateContextMenu()
        {
            // A new menu is built per right-click, so items always match the current filter flag.
            m_ContextMenu = new C1ContextMenu();
            m_ContextMenu.VisualStyle = C1.Win.C1Command.VisualStyle.Office2007Blue;
            m_ContextMenu.CloseOnItemClick = true;

            C1CommandMenu cmdSeparator = new C1CommandMenu();
            cmdSeparator.Name = "cmdSeparator";
            // A command whose text is "-" serves as the separator between Refresh and the document
            // commands.
            cmdSeparator.Text = "-";

            C1CommandMenu cmdRefresh = new C1CommandMenu();
            cmdRefresh.Name = "cmdRefresh";
            cmdRefresh.Text = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.REFRESH);
            cmdRefresh.Image = Properties.Resources.Refresh;
            cmdRefresh.Click += new ClickEventHandler(cmdRefresh_Click);
            m_ContextMenu.CommandLinks.Add(new C1CommandLink(cmdRefresh));
            m_ContextMenu.CommandLinks.Add(new C1CommandLink(cmdSeparator));

            C1CommandMenu cmdRenumerar = new C1CommandMenu();
            cmdRenumerar.Name = "cmdRenumerar";
            cmdRenumerar.Text = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.RENUMERATE_DOCUMENTS);
            cmdRenumerar.Click += new ClickEventHandler(btnRenumerar_Click);
            cmdRenumerar.Image = Properties.Resources.Renumerate;
            m_ContextMenu.CommandLinks.Add(new C1CommandLink(cmdRenumerar));

            // Recalculation appears only when the filtered period has accounting data, the same
            // condition that shows the accounting pane.
            if (m_has_current_filtered_period_accounting_data)
            {
                C1CommandMenu cmdRecalcular = new C1CommandMenu();
                cmdRecalcular.Name = "cmdRecalcular";
                cmdRecalcular.Text = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.RECALCULATE_ENTRIES);
                cmdRecalcular.Click += new ClickEventHandler(btnRecalcular_Click);
                cmdRecalcular.Image = Properties.Resources.Recalculate;
                m_ContextMenu.CommandLinks.Add(new C1CommandLink(cmdRecalcular));
            }
        }

        #region LoadParsedDocument
        private void LoadParsedDocument(List<String> docs)
       {
            // An empty selection clears both the viewer and the working document.
            if (docs.Count <= 0)
            {
                m_working_document = null;
                xVisModuleCmtca.Clean();
                return;
            }

            // The first selected GUID becomes both the document to show and the one to keep
            // selected after the next refresh.
            String selection_document_guid = m_selected_document_guid_to_show = docs[0];
            m_working_document = null;
            
            // Starts from the document already in the viewer, so reselecting the same document
            // does not fetch it again.
            if (xVisModuleCmtca.Documents.Count > 0)
                m_working_document = xVisModuleCmtca.Documents[0];

            // The document is fetched only when the viewer is empty or holds a different GUID. If
            // the fetch returns null, the viewer and `m_working_document` keep the previous
            // document.
            String current_guid = DocumentWraper.GetGuid(m_working_document);

            //Sólo cargo en el Visor el documento cuando el guid sea diferente
            if (m_working_document == null || selection_document_guid != current_guid)
            {
                // The viewer holds one document at a time: it is cleaned, the new one is added and
                // selected, and `m_working_document` tracks it.
                XElement document = null;

                //Obtengo el documento
                document = m_contamatica_br.GetXDocument(selection_document_guid);

                //Controlo si me devuelve algún valor
                if (document != null)
                {
                    //Limpio el Visor
                    xVisModuleCmtca.Clean();

                    //Cargo el documento en el Visor
                    xVisModuleCmtca.AddDocument(document);
                    m_working_document = document;

                    //Selecciono el primer documento del Visor
                    xVisModuleCmtca.SelectDocument(selection_document_guid);
                }
            }
        }
        #endregion

        private void ProcessMulticheck(Elredor.NavegaDoc.Utils.AsyncInvoker.MethodInvoker multicheck_function_to_call
                                    , string invoke_id
                                    , string msg)
        {
            // Queues the prepared delegate under the given id and shows progress with the caller's
            // message; `Manager` handles the completion.
            m_contamatica_br.Invoke(multicheck_function_to_call, invoke_id);

            ShowProgressBar(msg);
        }

        void LoadContabilidadData(List<String> docs)
        {
            // Only the first selected document's entries are shown, so an empty selection leaves
            // the accounting grid unchanged.
            if (docs.Count <= 0)
                return;

            String first_document_guid = docs[0];
            String current_document_guid = GetDataSourceDocumentGUID();
            // Skips the reload when the grid already shows this document. Example: the grid holds
            // A's entries and A is reselected, so nothing is queued; selecting B queues a load
            // under `GetDataToContabilSummary`.
            if (first_document_guid != current_document_guid)
            {
                List<String> documents = new List<String>();
                documents.Add(first_document_guid);

                m_contamatica_br.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    // Unlike `RefreshData`, this delegate reads `m_filter` when it runs on the
                    // worker, without a copy.
                    return m_contamatica_br.GetAccountingEntries(m_filter, documents);
                }), "GetDataToContabilSummary");
                ShowProgressBar(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.MESSAGE_UPDATING_DATA));
            }
        }

        String GetDataSourceDocumentGUID()
        {
            String docguid = string.Empty;
            // Reads the document GUID from the first accounting row. With no table or no rows the
            // empty string is returned, and any real GUID then differs from it.
            DataTable dt = gridContabilidad.DataSource as System.Data.DataTable;
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                docguid = row[STR.Dt_DocGuid].ToString();
            }
            return docguid;
        }

        /// <summary>
        /// Recupera un listado de Document GUIDs de los documentos seleccionados en el grid
        /// </summary>
        /// <param name="pstr_field_name">Nombre del campo que almacena el GUID</param>
        /// <returns>Una lista de GUIDs de documentos seleccionados</returns>
        List<String> GetGridDocumentsSelectedGuidDocuments(string pstr_field_name)
        {
            // Builds the GUID list from the chosen column of the selected rows, using `ToString`.
            // The one-row and many-row branches produce the same result.
            List<String> vSelectedDocs = new List<String>();
            List<DataRow> vSelectedRows = GetGridDocumentsSelectedRows();
            if (vSelectedRows.Count > 1)
            {
                foreach (DataRow dr in vSelectedRows)
                {
                    vSelectedDocs.Add(dr[pstr_field_name].ToString());
                }
            }
            else if (vSelectedRows.Count > 0)
            {
                vSelectedDocs.Add(vSelectedRows[0][pstr_field_name].ToString());
            }
            return vSelectedDocs;
        }

        /// <summary>
        /// The viewer loads first, then the accounting grid; both use the same selection, so they
        /// show the same first document.
        /// </summary>
        void LoadSelectedDocument()
        {
            List<String> vSelectedDocs = GetGridDocumentsSelectedGuidDocuments();
            LoadParsedDocument(vSelectedDocs);
            LoadContabilidadData(vSelectedDocs);
        }

        /// <summary>
        /// Devuelven el mensaje tooltip asociado a una fila
        /// </summary>
        /// <param name="row">fila</param>
        /// <returns>mensaje tooltip asociado a la fila</returns>
        String GetToolTipMessage(C1.Win.C1FlexGrid.Row row)
        {
            // Instance sources and a null row get no tooltip. Otherwise the checks run in order:
            // verification value 2, then accounting-entry status 1 or 2, then the `Dt_aDCTipo`
            // value 1 to 3. The `(int)` casts need boxed integers in those cells.
            String tooltipMsg = string.Empty;
            NavegaDocEnums.TipoOrigenImportacion import_source_type = FiltersHelper.GetImportSourceTypeFromFilter(m_filter);
            if (row != null && import_source_type != NavegaDocEnums.TipoOrigenImportacion.Instance)
            {
                #region mensaje

                if (Convert.ToInt32(row[STR.Dt_DocumentVerification]) == 2)
                    tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.VISIBLE_DOUBLE_VERIFICATION_MESSAGE);

                else if ((int)row[STR.Dt_rcAccountingEntryStatus] == 1)
                    tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.EDOC_STATE_VERIFIED_TOOLTIP);

                else if ((int)row[STR.Dt_rcAccountingEntryStatus] == 2)
                    tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.EDOC_STATE_REJECTED_TOOLTIP);

                else if (row[STR.Dt_aDCTipo] != System.DBNull.Value)
                {
                    // `Dt_aDCTipo` values outside 1 to 3 leave the message empty, so
                    // `gridEDocs_MouseMove` sets no tooltip for that row.
                    switch ((int)row[STR.Dt_aDCTipo])
                    {
                        case 1:
                            tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.ERROR_ACCOUNTING_OK2);
                            break;

                        case 2:
                            tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.ERROR_ACCOUNTING_KO);
                            break;

                        case 3:
                            tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.ERROR_ACCOUNTING_CONROL2);
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // A `DBNull` `Dt_aDCTipo`, with no earlier rule matching, shows the
                    // unknown-status text.
                    tooltipMsg = Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.STATUS_UNKNOWN_DATA);
                }
                #endregion
            }
            return tooltipMsg;
        }

        #region GridEDoc Events
        void gridEDocs_SelChange(object sender, EventArgs e)
        {
            // If the cursor row is not the remembered document, the viewer and the accounting grid
            // both reload. Otherwise only the accounting grid is checked, because the viewer
            // already shows it.
            String guid_fila = System.Convert.ToString(gridEDocs.Rows[gridEDocs.RowSel][STR.Dt_guid]);
            if (m_selected_document_guid_to_show != guid_fila)
            {
                LoadSelectedDocument();
            }
            else
            {
                List<string> guids_seleccionados = GetGridDocumentsSelectedGuidDocuments();
                LoadContabilidadData(guids_seleccionados);
            }
        }
        /// <summary>
        /// Enter (`Keys.Return`) opens the editor. The designer sets `KeyActionEnter` to `None`, so
        /// Enter does not also move the cursor.
        /// </summary>
        void gridEDocs_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ValidarEDocSeleccionado();
            }
        }
        // Mira donde hemos presionado para mostrar el mensaje oportuno
        void gridEDocs_MouseMove(object sender, MouseEventArgs e)
        {
            // Obtengo la fila y columna indicada
            HitTestInfo hti = gridEDocs.HitTest(e.Location);
            // Tooltips apply only to data cells in columns 0 to 3, where `SetGridDocumentsColumns`
            // places the three status icon columns; the header row is excluded.
            if (hti.Type == HitTestTypeEnum.Cell && hti.Row > 0 && hti.Column <= 3)
            {
                C1.Win.C1FlexGrid.Row row = this.gridEDocs.Rows[hti.Row];

                //Que exista la fila y que no haya cambiado
                if (this.m_currentToolTipRow != row)
                {
                    //Me recupero el mensaje
                    string tooltipMessage = GetToolTipMessage(row);
                    
                    // The row is remembered even when its message is empty, so moving within the
                    // same row does not call `GetToolTipMessage` again.
                    this.m_currentToolTipRow = row;

                    //Asigno el mensaje a la columna
                    if (!string.IsNullOrEmpty(tooltipMessage))
                        this.toolTip.SetToolTip(this.gridEDocs, tooltipMessage);
                  
                }
            }
            else
            {
                // Leaving the icon columns resets the remembered row, so returning to the same row
                // recomputes its tooltip.
                this.m_currentToolTipRow = null;
                this.toolTip.Hide(this.gridEDocs);
            }
        }
        /// <summary>
        /// Double-clicking a document opens the same editor as pressing Enter.
        /// </summary>
        void gridEDocs_DoubleClick(object sender, EventArgs e)
        {
            ValidarEDocSeleccionado();
        }

        /// <summary>
        /// Double-clicking the accounting grid opens the editor for the document selected in the
        /// document grid, not for an accounting row.
        /// </summary>
        void gridAccounting_DoubleClick(object sender, EventArgs e)
        {
            ValidarEDocSeleccionado();
        }

        void gridEDocs_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu, at the click position relative to the grid.
            if (e.Button == MouseButtons.Right)
            {
                CreateContextMenu();
                m_ContextMenu.ShowContextMenu(sender as Control, new Point(e.X, e.Y));
            }
        }

        #endregion

        /// <summary>
        /// May run on a batch-manager thread; `RefreshData` marshals itself onto the UI thread. Any
        /// exception from the refresh is discarded so the batch manager's notification is not
        /// interrupted.
        /// </summary>
        void m_batch_manager_FinProcesoLote(object sender, ArgumentosGestorLoteCambioLote e)
        {
            try
            {
                this.RefreshData();
               
            }
            catch 
            { }
        }


        /// <summary>
        /// Raises `onEndProcess` with this control when a handler is attached.
        /// </summary>
        public void CloseProgressBar()
        {
            if (this.mEndProcess != null)
                this.mEndProcess(this);

        }

        /// <summary>
        /// Raises `onBeginProcess` with this control and the title; nothing happens without a
        /// subscriber.
        /// </summary>
        public void ShowProgressBar(string title)
        {
            if (this.mBeginProcess != null)
                this.mBeginProcess(this,title);
        }

        /// <summary>
        /// Same as the titled overload, with an empty title.
        /// </summary>
        public void ShowProgressBar()
        {
            ShowProgressBar(string.Empty);
        }

        #region MulticheckProcess
        /// <summary>
        /// Worker for `QuitarMarcaVerificadoEDocsVerificados`: clears the verified status of every
        /// document matching the filter.
        /// </summary>
        private object QuitarMarcaVerificadoEDocsVerificaDocs()
        {
            return m_contamatica_br.UpdateVerifiedStatus(
                                    m_filter,
                                    DocumentEnums.Verified.Without_status);
        }

        /// <summary>
        /// Worker for the accounting-entry export of the whole filter; its `ExportingRes` goes to
        /// `ExportaEdocs`.
        /// </summary>
        private object ExportaDocs()
        {
            return m_contamatica_br.ExportarAsientos(m_filter);
        }

        /// <summary>
        /// Worker for the document export of the whole filter, used when the period has no
        /// accounting data.
        /// </summary>
        private object ExportaDocsCtone()
        {
            return m_contamatica_br.ExportarDocumentos(m_filter);
        }

        /// <summary>
        /// Reads the document counters from the company-period rule on the worker thread.
        /// </summary>
        private object GetMulticheckResults()
        {
            return m_companyperiod_br.GetDocuemntsCounters();
        }

        /// <summary>
        /// Queued on the company-period rule's own invoker under `MulteCmtcaResults`; this control
        /// subscribes only to `m_contamatica_br`'s `ProcessFinish`.
        /// </summary>
        private void RefreshMulticheckResults()
        {
            m_companyperiod_br.Invoke(new AsyncInvoker.MethodInvoker(this.GetMulticheckResults), "MulteCmtcaResults");
        }

        /// <summary>
        /// `ProcessFinish` can fire on a worker thread. The handler re-enters itself on the UI
        /// thread through `Invoke`, so `Manager` and every grid update it makes run on the UI
        /// thread.
        /// </summary>
        private void m_contamatica_br_ProcessFinish(Elredor.NavegaDoc.Utils.AsyncInvokerEventArgs e)
        {
            if (this.InvokeRequired)
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    m_contamatica_br_ProcessFinish(e);
                });
            else
                Manager(e.Result, e.InvokeId, e.Error);

        }

        #region MulticheckPrepare
        /// <summary>
        /// Reloads the grid and asks the company-period rule for fresh counters in parallel.
        /// </summary>
        private void cmdRefresh_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            RefreshData();
            RefreshMulticheckResults();
        }

        private void btnRenumerar_Click(object sender, System.EventArgs e)
        {
            MulticheckPrepareRenumerar();
        }

        private bool MulticheckPrepareRenumerar()
        {
            // Renumbers only the selected documents; an empty selection shows a warning instead of
            // the dialog.
            List<string> documentsToRenumerate = GetGridDocumentsSelectedGuidDocuments();

            if (documentsToRenumerate.Count > 0)
            {
                FrmRenumeracion frmRen = new FrmRenumeracion();
                // The proposed next number is fetched synchronously before the dialog opens and is
                // passed as its initial value with an empty prefix.
                string nextnum = m_contamatica_br.GetNextDocumentReferenceNumber(true);    // Obtiene el num de docuemnto siguiente
                DialogResult dialogResult = frmRen.ObtenerRenumeracion(this, string.Empty, nextnum);
                if (dialogResult == DialogResult.OK)
                {
                    string prefijo = frmRen.Prefijo;
                    string inicioRenumeracion = frmRen.InicioRenumeracion;
                    // The prefix and start number are copied into locals before capture, so the
                    // worker uses the values confirmed in the dialog.
                    AsyncInvoker.MethodInvoker multicheck_function_to_call = delegate
                    {
                        return m_contamatica_br.RenumerateDocuments(documentsToRenumerate, prefijo, inicioRenumeracion);
                    };
                    // Completion under `DocRenumbering` makes `Manager` reload the grid.
                    ProcessMulticheck(multicheck_function_to_call, "DocRenumbering", Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.DOCUMENTS_RENUMERATING));
                }
            }
            else
            {
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.YOU_DIDNT_SELECT_RENUMERATE)
                                , Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.WARNING)
                                , MessageBoxButtons.OK
                                , MessageBoxIcon.Asterisk);
            }
            // Always true, whether the user renumbered, cancelled or had no selection.
            return true;
        }

        private void btnRecalcular_Click(object sender, EventArgs e)
        {
            MulticheckPrepareRecalcularAsientos();
        }

        private bool MulticheckPrepareRecalcularAsientos()
        {
            // Recalculates the entries of the selected documents only; with no selection the user
            // is warned and nothing is queued.
            List<string> documentsToRecalculateAcc = GetGridDocumentsSelectedGuidDocuments();

            if (documentsToRecalculateAcc.Count > 0)
            {
                // Options are read from the user profile section when the command runs; a null
                // `m_current_user_profile` throws here.
                ContamaticaUserProfileOptions contamaticaOptions = new ContamaticaUserProfileOptions(m_current_user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
                AsyncInvoker.MethodInvoker multicheck_function_to_call = delegate
                {
                    return m_contamatica_br.RecalculateEntries(documentsToRecalculateAcc, contamaticaOptions);
                };
                // Completion under `VoluntaryProcess` reloads the grid.
                ProcessMulticheck(multicheck_function_to_call, "VoluntaryProcess", Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.RECALCULATING_ENTRIES));
            }
            else
            {
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.YOU_DIDNT_SELECT_RECALCULATE)
                                , Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.WARNING)
                                , MessageBoxButtons.OK
                                , MessageBoxIcon.Asterisk);
            }

            return true;
        }
        #endregion

        #region Manager
        /// <summary>
        /// Completion dispatcher, always on the UI thread. A worker error shows its message and
        /// closes progress. Otherwise it switches on the invoke id, and every known id ends with
        /// `onEndProcess`. An unknown id sets the flag to false, so its progress display stays
        /// open.
        /// </summary>
        void Manager(object result, string method_id, System.Exception error)
        {
            //Indica si hay que cerrar la barra de progreso al terminar
            bool CloseWaitForm = true;
            if (error == null)
            {
                // Select of the method that has ended
                switch (method_id)
                {
                    // Marking documents doubtful only closes the progress display; the grid keeps
                    // its old icons until the next refresh.
                    case "SetMetadatoEdocAccount":
                        break;

                    case "RefreshAccountingInfo":
                    case "SetMetadatoEdoc":
                    case "SetMetadatoVisibleEdocViewInfo":
                    case "SetMetadatoEdocViewMulticheck":
                    case "MulteCmtca":
                    case "MulteCmtcaPrepare":
                    case "DocRenumbering":
                    case "VoluntaryProcess":
                        // These ids change stored documents, so the grid is reloaded.
                        // `RefreshData` raises a new begin before this method's final end.
                        RefreshData();
                        break;

                    case "ExportPdf": //La finalización de la exportación a la carpeta portable
                        // After a portable export the grid is reloaded and the exported documents'
                        // accounting info is recomputed. The list comes from the
                        // `ExportExportedDocuments` worker.
                        RefreshData();
                        RefreshDocumentsAccountingInfo(result as List<string>);
                        break;

                    case "DataRefreshedResponse": //La finalización del refresco de los documentos
                        DataTable newTable = result as DataTable;
                        DataTable dt = this.gridContabilidad.DataSource as DataTable;
                        // The old accounting rows are cleared before the document grid is rebound,
                        // so entries of a previous document do not remain visible.
                        if (dt != null)
                        {
                            dt.Rows.Clear();
                            gridContabilidad.DataSource = dt;
                        }

                        if (newTable != null)//controlo si me devuelve algún valor
                        {
                            // Rebinding suspends `SelChange`. `SetSelectedDocument` then reselects
                            // the remembered GUID, or the first row, which loads the viewer and
                            // the accounting data.
                            ShowGridDocuments(newTable);

                            //Recuperar selección
                            this.SetSelectedDocument(m_selected_document_guid_to_show);
                            gridEDocs.Focus();
                        }
                        break;
                    case "ExportaEdocs": //La finalización de la exportación de documentos
                        Elredor.NavegaDoc.BusinessRules.ExportingRes exportingResult = result as Elredor.NavegaDoc.BusinessRules.ExportingRes;
                        // Progress is closed before `ExportExportedDocuments` opens its modal
                        // dialog; the final step of this method raises `onEndProcess` again.
                        CloseProgressBar();
                        if (exportingResult != null && exportingResult.universalXML != null)
                        {
                            exportingResult.universalXML.Seek(0, SeekOrigin.Begin);
                            ExportExportedDocuments(exportingResult.universalXML, exportingResult.documentList);
                        }
                        break;

                    case "GetDataToContabilSummary": //La finalización del proceso de recuperar datos del grid de contabilidad

                        System.Data.DataTable newTableContabil = result as System.Data.DataTable;

                        if (newTableContabil != null)//controlo si me devuelve algún valor
                        {
                            // Binds the new entries, then rebuilds the tree and its subtotals; a
                            // non-table result leaves the old grid as it was.
                            this.gridContabilidad.DataSource = newTableContabil;
                            SetGridContabilidadColumns();
                        }
                        break;
                    case "SetMetadatoEdocAccountApproved":

                        // The result maps each document GUID to a message key. Each pair becomes
                        // one line: the `MULTICHECK_RESULT_PROCESS` pattern filled with the GUID
                        // and the translated message.
                        Dictionary<string,string> multicheckResults = result as Dictionary<string, string>;

                        StringBuilder sb = new StringBuilder();
                        if (multicheckResults != null)
                        foreach (KeyValuePair<string,string> kp in multicheckResults)
                        {
                            sb.AppendLine(
                                string.Format(
                                    Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.MULTICHECK_RESULT_PROCESS)
                                    , kp.Key
                                    , Multilenguaje.Multilenguaje.GetString(kp.Value)));
                        }

                        // The warning box appears only when at least one document reported a
                        // message; the grid is reloaded either way.
                        if (sb.Length > 0)
                        {
                            MessageBox.Show( sb.ToString()
                                        , Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.QDOCS)
                                        , MessageBoxButtons.OK
                                        , MessageBoxIcon.Warning);
                        }

                        this.RefreshData();
    
                        break;

                    default:
                        // Unrecognised ids keep the progress display open, because some other
                        // completion is expected to close it.
                        CloseWaitForm = false;
                        break;
                }
            }
            else
            {
                // Any worker error shows its message text in an error box; the switch is skipped
                // and progress still closes.
                System.Windows.Forms.MessageBox.Show(error.Message,
                                                        Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.ERROR),
                                                        System.Windows.Forms.MessageBoxButtons.OK,
                                                        System.Windows.Forms.MessageBoxIcon.Error);
            }

            //Controlo que se ha cerrado todo correctamente para cerrar el form
            if (CloseWaitForm)
                CloseProgressBar();
        }
        #endregion

        private bool ShowGridDocuments(DataTable vTabla)
        {
            // Captured so that rebinding cannot change which document is reselected afterwards.
            String dataSourceGuid = this.m_selected_document_guid_to_show;

            //Evito que refresco el xVisor desde el cambio de registro seleccionado            
            gridEDocs.SelChange -= new System.EventHandler(this.gridEDocs_SelChange);

            gridEDocs.AutoGenerateColumns = true;
            // Columns are generated from the table, sized to their content, and then overridden by
            // `SetGridDocumentsColumns`.
            gridEDocs.DataSource = vTabla;

            gridEDocs.AutoSizeCols();
            SetGridDocumentsColumns();

            // Reattached only after formatting, so later user selections reload the viewer again.
            gridEDocs.SelChange += new System.EventHandler(this.gridEDocs_SelChange);

            // Restores the GUID captured at entry before the caller reselects it.
            this.m_selected_document_guid_to_show = dataSourceGuid;

            return true;
        }

        /// <summary>
        /// Shared base formatting for both grids. With zero columns it returns before touching
        /// styles. Captions are translated using their current text as the key, and every column
        /// ends hidden, so callers must show the columns they want.
        /// </summary>
        void SetGridFormat(C1.Win.C1FlexGrid.C1FlexGrid pC1Flex)
        {
            if (pC1Flex.Cols.Count == 0)
                return;

            // Format of the fixed area
            pC1Flex.Styles["Fixed"].BackColor = Color.FromArgb(255, 234, 241, 250);
            pC1Flex.Styles["Fixed"].ForeColor = System.Drawing.SystemColors.ControlText;
            pC1Flex.Styles["Fixed"].Border.Style = BorderStyleEnum.Flat;
            pC1Flex.Styles["Fixed"].Border.Color = System.Drawing.SystemColors.GradientInactiveCaption;
            pC1Flex.Styles["Fixed"].Font = new Font(pC1Flex.Styles["Fixed"].Font, FontStyle.Bold);
            pC1Flex.Styles["Fixed"].TextAlign = TextAlignEnum.CenterCenter;
            // Minimum height of rows
            pC1Flex.Rows.MinSize = 20;
            // Column sizing
            pC1Flex.ExtendLastCol = false;
            pC1Flex.FocusRect = FocusRectEnum.None;
            pC1Flex.ShowSort = false;

            pC1Flex.HighLight = HighLightEnum.Always;

            // Single-column sorting replaces the designer's `None`; `ShowSort` false hides the
            // sort glyph.
            pC1Flex.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.SingleColumn;

            // Tree Format
            pC1Flex.Styles["Outline0"].BackColor = Color.FromArgb(255, 255, 186, 16); 
            // Outline styles colour the subtotal node rows that `SetGridContabilidadColumns`
            // creates.
            pC1Flex.Styles["Outline1"].BackColor = Color.FromArgb(255, 41, 65, 82);
            pC1Flex.Styles["Outline1"].Font = new Font(pC1Flex.Font, FontStyle.Bold);

            // Format of the headers
            foreach (Column col in pC1Flex.Cols)
            {
                col.Caption = Multilenguaje.Multilenguaje.GetString(col.Caption);
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Visible = false;
            }

            pC1Flex.ExtendLastCol = false;
        }

        /// <summary>
        /// Shortest overload: left-aligned, no format, no image map, and index -1, which leaves the
        /// column where it is.
        /// </summary>
        private void CreateColumnGrid(C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid, string name, Boolean visible)
        {
            CreateColumnGrid(c1FlexGrid, name, visible, TextAlignEnum.LeftCenter, string.Empty, -1);
        }

        /// <summary>
        /// Adds a null image map to the call, which keeps text visible.
        /// </summary>
        private void CreateColumnGrid(C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid, string name, Boolean visible, C1.Win.C1FlexGrid.TextAlignEnum textAlign, string format, int index)
        {
            CreateColumnGrid(c1FlexGrid, name, visible, textAlign, format, null, index);
        }

        /// <summary>
        /// Adds a null caption, which makes the column take its caption from the translation key
        /// built from its name.
        /// </summary>
        private void CreateColumnGrid(C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid, string name, Boolean visible, C1.Win.C1FlexGrid.TextAlignEnum textAlign, string format, Hashtable imageList, int index)
        {
            CreateColumnGrid(c1FlexGrid, name, visible, textAlign, format, imageList, index, null);
        }

        private void CreateColumnGrid(C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid, string name, Boolean visible, C1.Win.C1FlexGrid.TextAlignEnum textAlign, string format, Hashtable imageList, int index, string caption)
        {
            // Reuses the column with that name when one exists and adds a blank column otherwise,
            // so hidden helper columns such as the GUID are always present for lookups.
            Column iColumnCuerpo = c1FlexGrid.Cols[name];
            if (iColumnCuerpo == null)
            {
                iColumnCuerpo = c1FlexGrid.Cols.Add();
            }
            iColumnCuerpo.Name = name;
            // Without an explicit caption the key is "STR.DT_" followed by the column name.
            // Example: name "X" is looked up as "STR.DT_X".
            iColumnCuerpo.Caption = caption == null ? Multilenguaje.Multilenguaje.GetString(string.Format("STR.DT_{0}", name)) : caption;
            iColumnCuerpo.AllowDragging = false;
            iColumnCuerpo.AllowEditing = false;
            iColumnCuerpo.AllowMerging = false;
            iColumnCuerpo.Visible = visible;
            iColumnCuerpo.TextAlign = textAlign;
            iColumnCuerpo.Format = format;
            iColumnCuerpo.ImageMap = imageList;
            // Columns with an image map show only the image, and the rest show only text.
            iColumnCuerpo.ImageAndText = imageList == null;

            // Only a positive index moves the column, so 0 and the default -1 keep the current
            // position.
            if (index > 0)
                iColumnCuerpo.Move(index);
        }

        private void SetGridDocumentsColumns()
		{
            /* Create the columns of the headers*/
            SetGridFormat(this.gridEDocs);

            Elredor.NavegaDoc.Data.NavegaDocEnums.TipoOrigenImportacion source_type = NavegaDoc.Utils.FiltersHelper.GetImportSourceTypeFromFilter(this.m_filter);
            // Master and Instance sources count as services; only they show the `Dt_aDCTipo` icon
            // column.
            bool is_service = source_type == Elredor.NavegaDoc.Data.NavegaDocEnums.TipoOrigenImportacion.Master || source_type == Elredor.NavegaDoc.Data.NavegaDocEnums.TipoOrigenImportacion.Instance;

            // The three icon columns are moved to positions 1 to 3 in this order, which is the
            // range `gridEDocs_MouseMove` checks for tooltips.
            CreateColumnGrid(gridEDocs, STR.Dt_DocumentVerification, true, TextAlignEnum.CenterCenter, string.Empty, m_estadoMetadatos, 1);
            CreateColumnGrid(gridEDocs, STR.Dt_rcAccountingEntryStatus, true, TextAlignEnum.CenterCenter, string.Empty, m_inforeqErrores, 2);

            // Master sources translate the `Dt_aDCTipo` caption from its column key; other sources
            // use the emission/received caption instead.
            if (source_type == Elredor.NavegaDoc.Data.NavegaDocEnums.TipoOrigenImportacion.Master)
            {
                CreateColumnGrid(gridEDocs, STR.Dt_aDCTipo, is_service, TextAlignEnum.CenterCenter, string.Empty, m_recepcionOrEmission, 3);
            }
            else
            {
                CreateColumnGrid(gridEDocs, STR.Dt_aDCTipo, is_service, TextAlignEnum.CenterCenter, string.Empty, m_recepcionOrEmission, 3, Multilenguaje.Multilenguaje.GetString(MultilanguageConstants.EMISSION_RECEIVED));
            }

            CreateColumnGrid(gridEDocs, STR.Dt_clSerie, true, TextAlignEnum.LeftCenter, string.Empty, 4);
            CreateColumnGrid(gridEDocs, STR.Dt_clCodigoOperacion, true, TextAlignEnum.CenterCenter, string.Empty, 5);
            CreateColumnGrid(gridEDocs, STR.Dt_nMF_NIF, false, TextAlignEnum.LeftCenter, string.Empty, 6);
            CreateColumnGrid(gridEDocs, STR.Dt_nMF_Nombre, true, TextAlignEnum.LeftCenter, string.Empty, 7);
            CreateColumnGrid(gridEDocs, STR.Dt_nMF_Direccion, false, TextAlignEnum.LeftCenter, string.Empty, 8);
            CreateColumnGrid(gridEDocs, STR.Dt_aDCIrpf, true, TextAlignEnum.LeftCenter, string.Empty, 9);
            CreateColumnGrid(gridEDocs, STR.Dt_aDCBase, true, TextAlignEnum.LeftCenter, string.Empty, 10);
            // Numeric columns use a grouped two-decimal format; 1234.5 renders as "1,234.50", with
            // separators taken from the current culture.
            CreateColumnGrid(gridEDocs, STR.DT_rAMount, true, TextAlignEnum.RightCenter, "###,###,##0.00", 11);
            CreateColumnGrid(gridEDocs, STR.Dt_tRetentionRate, true, TextAlignEnum.RightCenter, "###,###,##0.00", 12);
            CreateColumnGrid(gridEDocs, STR.Dt_tTaxesRate, true, TextAlignEnum.RightCenter, "###,###,##0.00", 13);
            CreateColumnGrid(gridEDocs, STR.Dt_clFiscalDocumentType, true, TextAlignEnum.RightCenter, "###,###,##0.00", 14);

            //Ocultamos columnas
            CreateColumnGrid(gridEDocs, STR.Dt_guid, false);
            CreateColumnGrid(gridEDocs, STR.Dt_DocumentFlow, false);
            CreateColumnGrid(gridEDocs, STR.Dt_nMF_NifYDescrip, false);

            //Establezco el tamaño de las columnas
            this.gridEDocs.Cols[STR.Dt_DocumentVerification].Width = 20;  
            // Fixed widths are applied after `AutoSizeCols` has run in `ShowGridDocuments`, so
            // they override the auto-sized widths.
            this.gridEDocs.Cols[STR.Dt_rcAccountingEntryStatus].Width = 20;
            this.gridEDocs.Cols[STR.Dt_clSerie].Width = 45;
            this.gridEDocs.Cols[STR.Dt_aDCTipo].Width = 20;
            this.gridEDocs.Cols[STR.Dt_clCodigoOperacion].Width = 65;
            this.gridEDocs.Cols[STR.Dt_nMF_Nombre].Width = 100;
            this.gridEDocs.Cols[STR.Dt_aDCIrpf].Width = 100;
            this.gridEDocs.Cols[STR.Dt_aDCBase].Width = 70;
            this.gridEDocs.Cols[STR.DT_rAMount].Width = 60;
            this.gridEDocs.Cols[STR.Dt_tRetentionRate].Width = 50;
            this.gridEDocs.Cols[STR.Dt_tTaxesRate].Width = 50;
            this.gridEDocs.Cols[STR.Dt_clFiscalDocumentType].Width = 60;
        }

        private void SetGridContabilidadColumns()
        {
            // An unbound grid has no columns to format.
            if (this.gridContabilidad.Cols.Count == 0)
                return;


            // Holds the index of the voluntary-date column so the voluntary number can be placed
            // just after it; it stays 0 when that column is missing.
            int iRowControlAsiento=0;
            //Creo las columnas de las cabeceras 
            SetGridFormat(this.gridContabilidad);
            // Each named column is shown only if the bound table contains it; `SetGridFormat` has
            // already hidden all the others.
            if (this.gridContabilidad.Cols[STR.DT_CU_NUMASIE] != null)
            {
                //Controlo si existe la columna 
                Column iNUMASIE = this.gridContabilidad.Cols[STR.DT_CU_NUMASIE];
                //La apunto y modifico sus características
                iNUMASIE.Width = 200;
                iNUMASIE.Visible = true;
                iNUMASIE.TextAlign = TextAlignEnum.LeftCenter;
            }

            if (this.gridContabilidad.Cols[STR.Dt_clIdentificadorPeriodo] != null)
            {
                //Controlo si existe la columna 
                Column iPERIDO = this.gridContabilidad.Cols[STR.Dt_clIdentificadorPeriodo];
                //La apunto y modifico sus características
                iPERIDO.Width = 180;
                iPERIDO.TextAlign = TextAlignEnum.LeftCenter;
                iPERIDO.Visible = true;
            }

            if (this.gridContabilidad.Cols[STR.DT_CU_FECHA] != null)
            {
                //Controlo si existe la columna 
                Column iFECHA = this.gridContabilidad.Cols[STR.DT_CU_FECHA];
                //La apunto y modifico sus características
                iFECHA.Width = 70;
                iFECHA.TextAlign = TextAlignEnum.RightCenter;
                iFECHA.Format = "###,###,##0.00";
                iFECHA.Visible = true;
            }

            if (this.gridContabilidad.Cols[STR.Dt_rcVoluntaryDate] != null)
            {
                //Controlo si existe la columna 
                Column iFECHAASG = this.gridContabilidad.Cols[STR.Dt_rcVoluntaryDate];
                //La apunto y modifico sus características
                iFECHAASG.Width = 70;
                iFECHAASG.TextAlign = TextAlignEnum.RightCenter;
                iFECHAASG.Format = "###,###,##0.00";
                iFECHAASG.Visible = true;
                iRowControlAsiento = iFECHAASG.Index;
            }

            if (this.gridContabilidad.Cols[STR.Dt_rcVoluntaryNumber] != null)
            {
                //Controlo si existe la columna 
                Column iNUM = this.gridContabilidad.Cols[STR.Dt_rcVoluntaryNumber];
                //La apunto y modifico sus características
                iNUM.Width = 90;
                iNUM.TextAlign = TextAlignEnum.LeftCenter;
                iNUM.Visible = true;
                // Moves the voluntary number just after the voluntary date. Example: date at index
                // 5, so the number moves to 6; with no date column it moves to 1.
                iNUM.Move(iRowControlAsiento+1);
            }


            //Configuración del árbol del grid
            if (this.gridContabilidad.Rows.Count > 1)
            {
                this.gridContabilidad.Tree.Column = this.gridContabilidad.Cols.IndexOf(STR.Dt_IdForTree);
                this.gridContabilidad.Tree.Style = TreeStyleFlags.Complete;
                this.gridContabilidad.Tree.Show(0);
                // `Subtotal` groups on the tree column at level 0, inserting a node row per group
                // with the sum of debit and of credit and the maximum date and tree id.
                this.gridContabilidad.Subtotal(AggregateEnum.Sum, 0, this.gridContabilidad.Tree.Column, this.gridContabilidad.Cols[STR.Dt_rAMountDebe].Index);
                this.gridContabilidad.Subtotal(AggregateEnum.Sum, 0, this.gridContabilidad.Tree.Column, this.gridContabilidad.Cols[STR.Dt_rAMountHaber].Index);
                this.gridContabilidad.Subtotal(AggregateEnum.Max, 0, this.gridContabilidad.Tree.Column, this.gridContabilidad.Cols[STR.Dt_clDate].Index);
                this.gridContabilidad.Subtotal(AggregateEnum.Max, 0, this.gridContabilidad.Tree.Column, this.gridContabilidad.Cols[STR.Dt_IdForTree].Index);
            }

            //Sobreescribo los datos para ponerles un label diferente a su id
            for (int rowCount = 1; rowCount <= gridContabilidad.Rows.Count-1; rowCount++)
            {
                // Node rows take a label from the first detail row below them and a text in the
                // entry-number column. When the group's maximum date equals the minimum-date
                // string, the label stands alone; otherwise the short date is appended.
                if (gridContabilidad.Rows[rowCount].IsNode)
                {
                    DateTime date = DateTime.Now;
                    // `DateTime.TryParse` sets `date` to `DateTime.MinValue` when parsing fails,
                    // which overwrites the initial `Now`.
                    DateTime.TryParse(gridContabilidad[rowCount, gridContabilidad.Cols.IndexOf(STR.Dt_clDate)].ToString(), out date);
                    gridContabilidad[rowCount, STR.Dt_labelPersonalizadoNodo] = gridContabilidad[rowCount + 1, STR.Dt_IdForTree];
                    if (gridContabilidad[rowCount, gridContabilidad.Cols.IndexOf(STR.Dt_clDate)].ToString() == STR.DATETIME_MINVALUE)
                    {
                        gridContabilidad[rowCount, gridContabilidad.Cols.IndexOf(STR.DT_CU_NUMASIE)] = STR.Dt_NodeDateLabel;
                    }
                    else
                    {
                        gridContabilidad[rowCount, gridContabilidad.Cols.IndexOf(STR.DT_CU_NUMASIE)] = STR.Dt_NodeDateLabel + date.ToShortDateString();
                    }
                }
                else 
                {
                    // Detail rows hide their images so that only node rows show the tree glyphs.
                    gridContabilidad.Rows[rowCount].ImageAlign = ImageAlignEnum.Hide;
                }
            }
            // After the labels are set, the tree is shown down to level 1.
            this.gridContabilidad.Tree.Show(1);
           
        }

        /// <summary>
        /// Casts the GUID cells directly to `string`, so a `DBNull` or non-string GUID throws. The
        /// values are not trimmed, unlike those in `ProcesarEDocsValidos`.
        /// </summary>
        public List<String> GetGridDocumentsSelectedGuidDocuments()
        {
            List<String> vSelectedDocs = new List<String>();
            if (this.gridEDocs.Rows.Selected.Count == 0)
            {
                if (this.gridEDocs.RowSel >= 0)
                {
                    DataRowView iRow = (DataRowView)this.gridEDocs.Rows[this.gridEDocs.RowSel].DataSource;

                    if (iRow != null)
                    {
                        DataRow dr = iRow.Row;
                        vSelectedDocs.Add((string)dr[STR.Dt_guid]);
                    }
                }
            }
            else
            {
                foreach (Row row in this.gridEDocs.Rows.Selected)
                {
                    if (row.DataSource != null)
                    {
                        DataRow dr = ((DataRowView)row.DataSource).Row;
                        vSelectedDocs.Add((string)dr[STR.Dt_guid]);
                    }
                }
            }
            return vSelectedDocs;
        }

        #endregion

        #region DoubleClickManager
        void doubleClickFromContamatica(NavegaDocEnums.SoftwareGestion import_type)
        {
            // Stays `None` for software values other than the two handled below, so no refresh
            // follows.
            DialogResult dialogResult = DialogResult.None;

            // Only Contamatica and Alritra have editors. Other values show nothing and do not
            // refresh.
            if (import_type == NavegaDocEnums.SoftwareGestion.Contamatica)
            {
                // A failed document load is logged and the editor still opens with whatever it
                // managed to load.
                FrmFiscalDocumentEditor frmF = new FrmFiscalDocumentEditor(m_filter, m_contamatica_br, m_appProfile, m_current_user_profile);
                try
                {
                    //Cargas el documeto en el visor
                    frmF.LoadDocument(m_working_document);
                }
                catch (Exception exception)
                {
                    m_contamatica_br.WriteLog(exception);
                }

                //muestras el diálogo modal
                dialogResult = frmF.ShowDialog();
                // Released explicitly because a form shown with `ShowDialog` is not disposed when
                // it closes.
                frmF.Dispose();
            }

            if (import_type == NavegaDocEnums.SoftwareGestion.Alritra)
            {
                FrmFiscalAlritraDocumentEditor frmAp = new FrmFiscalAlritraDocumentEditor(m_filter, m_contamatica_br, m_appProfile, m_current_user_profile);
                try
                {
                    //Cargas el documeto en el visor
                    frmAp.LoadDocument(m_working_document);
                }
                catch (Exception exception)
                {
                    m_contamatica_br.WriteLog(exception);
                }

                //muestras el diálogo modal
                dialogResult = frmAp.ShowDialog();
                frmAp.Dispose();

            }

            // Only an `OK` close reloads the grid; cancelling leaves it untouched.
            if (dialogResult == DialogResult.OK)
                this.RefreshData();
        }

        void gridDoubleClickManagerInvoice()
        {
            // The editor receives a copy of the filter, and the document is fetched again by GUID
            // rather than taken from the viewer.
            XElement filter = new XElement(m_filter);
            string document_guid = DocumentWraper.GetGuid(m_working_document);
            XElement document = m_contamatica_br.GetXDocument(document_guid);

            FrmInvoiceDocumentEditor frmInv = new FrmInvoiceDocumentEditor(filter, m_appProfile, m_current_user_profile, m_contamatica_br, m_contabilizador_qdocs_business_rule);
            frmInv.ShowAccountingButtons = false;
            frmInv.ShowAccountingFields = false;

            // Third parties are loaded from the filter copy before the editor opens:
            // instance-level fiscal parties for Instance sources, company-level ones otherwise.
            DataTable terceros = GetTerceros(filter);

            // Editing needs page 1. Without it nothing opens, and the fetched data is left unused.
            XElement page = DocumentWraper.GetPage(document, 1);
            if (page != null)
            {
                string page_guid = DocumentPageWrapper.GetGuid(page);
                Stream image = m_contamatica_br.GetDocumentImage(document_guid, page_guid);
                bool edited = frmInv.EditDocument(document, terceros, image);
                // The page image stream is closed once the editor returns, whether or not anything
                // was edited.
                image.Close();
                image.Dispose();

                if (edited)
                {
                    XElement period = FiltersHelper.GetFirstPeriodata(m_filter);
                    // Saves with the company id from the first period's `d_bob` attribute.
                    // `Convert.ToInt32` of a null string gives 0, so a missing attribute saves
                    // under company 0.
                    m_contamatica_br.UpdateMetadataStatusAndSaveDocument(document, Convert.ToInt32((string)period.Attribute(STR.d_bob)), m_current_user_profile);

                    //recargamos los datos
                    this.RefreshData();
                }
            }
        }

        DataTable GetTerceros(XElement filter)
        {
            DataTable terceros = null;
            NavegaDocEnums.TipoOrigenImportacion import_source_type = FiltersHelper.GetImportSourceTypeFromFilter(filter);
            XElement period = FiltersHelper.GetFirstPeriodata(filter);

            if (import_source_type == NavegaDocEnums.TipoOrigenImportacion.Instance)
            {
                // Instance sources identify third parties by the instance id and the software
                // named in the filter.
                int instance_id = Convert.ToInt32((string)period.Attribute(STR.d_InstanceId));
                NavegaDocEnums.SoftwareGestion soft_gest = FiltersHelper.GetSoftwareSourceFromfilter(filter);
                terceros = m_contamatica_br.ObtenerTercerosFiscales(instance_id, TerceroBR.TipoNombreTabla.TercerosFiscales, soft_gest);
            }
            else
            {
                // Other sources load third parties by the company id held in the first period.
                int company_id = Convert.ToInt32((string)period.Attribute(STR.d_bob));
                terceros = m_contamatica_br.GetTerceros(company_id);
            }

            return terceros;
        }

        void gridDoubleClickManagerClient()
        {
            // The company id is read from the first period of the filter and passed to the editor
            // as a string.
            XElement period = FiltersHelper.GetFirstPeriodata(m_filter);
            string company_id = (string)period.Attribute(STR.d_bob);
            FrmSemanticDocumentClientEditor frmSemDoc = new FrmSemanticDocumentClientEditor(m_filter, m_contamatica_br, m_appProfile, m_current_user_profile, company_id);

            //efectuamos la carga del documento
            Boolean result = false;
            try
            {
                // If the load returns false or throws, the failure is logged and no dialog opens.
                result = frmSemDoc.LoadDocument(m_working_document);
            }
            catch (Exception exception)
            {
                m_contamatica_br.WriteLog(exception);
                result = false;
            }
            
            // After a successful load the grid is reloaded whenever the dialog closes, whatever
            // the result.
            if (result)
            {
                //muestras el diálogo modal
                frmSemDoc.ShowDialog();

                //recargamos los datos
                this.RefreshData();
            }

            //Liberamos el form
            frmSemDoc.Dispose();
        }
        #endregion
    }
}

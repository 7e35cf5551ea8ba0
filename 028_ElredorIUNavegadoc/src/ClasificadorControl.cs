/*
 * Lets a user sort imported and scanned document images. A filter tree on the left picks what to
 * show, and a viewer on the right shows the matching documents, painted from a DocumentBox cache
 * kept per filter and document type. Most user actions first take the affected documents out of
 * that cache and the viewer, then hand the real work to a business-rule object's Invoke with a
 * string id, and raise onBeginProcess with a progress message. The result comes back through the
 * rule's ProcessFinish event; ExecuteEvent brings it to the UI thread, and OnProcessFinish matches
 * the id to update the cache and viewer and raise onEndProcess. Loading only happens while the
 * control is active, as set through SetActive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using C1.Win.C1Command;
using Elredor.Common.Controls;
using Elredor.Controls;
using Elredor.ContamaticaUtils;
using Elredor.Interfaces.IBatchManager;
using Elredor.Multilenguaje;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.JalveZo;
using AsyncInvoker = Elredor.NavegaDoc.Utils.AsyncInvoker;
using AsyncInvokerEventArgs = Elredor.NavegaDoc.Utils.AsyncInvokerEventArgs;
using Utils = Elredor.IUNavegadoc.Utils;

namespace Elredor.IUNavegadoc
{
	using Multilenguaje = Elredor.Multilenguaje.Multilenguaje;

	/// <summary>
	/// Hosts the filter control m_control_filtro and the viewer CloseImageControl in the
	/// container's content panel, and implements the navigation and document-control interfaces
	/// through which the host activates, filters and refreshes it.
	/// </summary>
	public class ClasificadorControl : CollapsablePanelContainer, INavegable, INavegaDocControl
	{
		/// <summary>
		/// Raised with a message text when an operation starts; ShowProgressBar raises it, and the
		/// send-to-flow methods and OnDocumentReloadNeeded raise it directly.
		/// </summary>
		private BeginProcess BeginProcessEvent;
		/// <summary>
		/// Raised through CloseProgressBar once OnProcessFinish has handled an error or a known
		/// operation id.
		/// </summary>
		private EndProcess EndProcessEvent;

		/// <summary>
		/// Filter of the last load or filter change. LoadDocuments(type) copies it, and
		/// OnFilterChange compares a new filter with it to decide whether to reload.
		/// </summary>
		private XElement m_filter;
		/// <summary>
		/// Does the classification work; its ProcessFinish completions arrive in ExecuteEvent.
		/// </summary>
		private ClassifierBR m_classifier_business_rule;
		private bool m_is_active;
		private IBatchManager m_batchManager;
		/// <summary>
		/// Used only for deleting documents; its completions also go to ExecuteEvent.
		/// </summary>
		private RecycleBinBR m_recycleBinBR;
		/// <summary>
		/// Local cache of documents per filter and document type. The viewer is painted from it,
		/// actions remove entries before their background call, and completions add the results
		/// back.
		/// </summary>
		private DocumentBox m_doc_documentBox;
		/// <summary>
		/// Type chosen for the latest join in CreateMultiPageEDoc. The CreateMultiPageEDoc
		/// completion reads it to file the new document and to decide whether to show it, so a
		/// second join started before the first ends overwrites it.
		/// </summary>
		private DocumentEnums.Type m_newclf_eff2type;
		/// <summary>
		/// Its callerId decides whether a send passes the invoice date to Utils.ComprobarSaldoECA
		/// or asks Utils.GetValidationType for a validation type.
		/// </summary>
		private NavegadocProfile m_current_profile;
		private UserProfile m_user_profile;
		private EventHandler m_wf_ChangeFilter;
		private EventHandler m_wf_DocumentSelectionChange;

		public const int ORIGINAL_IMAGE_DPI_REQUIRED = 300;

		/// <summary>
		/// Manejador de evento para lanzar proceso asyncrono
		/// </summary>
		public event BeginProcess onBeginProcess
		{
			add { BeginProcessEvent += value; }
			remove { BeginProcessEvent -= value; }
		}

		/// <summary>
		/// Manejador de evento que termina el proceso asincrono
		/// </summary>
		public event EndProcess onEndProcess
		{
			add { EndProcessEvent += value; }
			remove { EndProcessEvent -= value; }
		}

		private System.ComponentModel.IContainer components = null;
		private Elredor.Common.Controls.CollapsableSplitter collapsableSplitter2;
		private ClassifierFilter m_control_filtro;
		private CollapsablePanel collapsablePanel1;
		private Controls.xVisor CloseImageControl;

		/// <summary>
		/// Builds only the designer layout; the business rules, cache and event wiring are set up
		/// by the other constructor.
		/// </summary>
		public ClasificadorControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// InitializeComponent must run first because it creates the filter control and the viewer
		/// that this constructor configures and subscribes to.
		/// </summary>
		public ClasificadorControl(ClassifierBR classifier_business_rule, IBatchManager batchManager, RecycleBinBR recycleBR, CompanyPeriodBR companyPeriodBR)
		{
			InitializeComponent();

			m_recycleBinBR = recycleBR;

			m_classifier_business_rule = classifier_business_rule;

			m_imported_files = 0;

			collapsablePanel1.SetTitle(Multilenguaje.GetString("msgCaptionClassificationSent"));

			m_control_filtro.ChangeFilter += new EventHandler(OnFilterChange);
			this.CloseImageControl.SetIDocumentImagesBR(m_classifier_business_rule);
			this.CloseImageControl.DocumentSelectionChange += new EventHandler<SelectDocumentChangeEventArgs>(OnDocumentSelectionChange);

			// Reload requests from the viewer and the completions of both business rules, which
			// are cast to AsyncInvoker on the next lines, all lead back into this control; a cast
			// throws InvalidCastException if a rule object is not an AsyncInvoker.
			this.CloseImageControl.DocumentReloadNeeded += new EventHandler<ReloadDocumentdEventArgs>(OnDocumentReloadNeeded);

			((AsyncInvoker)m_classifier_business_rule).ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(ExecuteEvent);
			((AsyncInvoker)m_recycleBinBR).ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(ExecuteEvent);

			m_filter = null;
			m_is_active = false;
			m_batchManager = batchManager;

			m_doc_documentBox = new DocumentBox();
			m_current_profile = new NavegadocProfile();
			m_user_profile = null;
			// These settings override the designer values, which allow multiselect; here the
			// filter allows a single selection, main nodes included.
			m_control_filtro.AllowMainNodesSelection = true;
			m_control_filtro.AllowMultiselect = false;
			m_control_filtro.SetWorkingBR(companyPeriodBR);
			// Every context menu request from the filter's company and period combo passes through
			// ComboContextMenu_ShowContextMenu.
			m_control_filtro.ShowCompanyPeriodContextMenu += ComboContextMenu_ShowContextMenu;
			
			CloseImageControl.SelectAllButtonVisible = true;
		}

		/// <summary>
		/// Empties the viewer and the cache before the base dispose. Removing ExecuteEvent with a
		/// new delegate works because delegates compare by target and method, so later completions
		/// of the classifier rule no longer reach this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{

			// Borrado del contenido del control
			this.CloseImageControl.Clear();
			m_doc_documentBox.Clean();

			// Eliminar los manejadores de eventos.
			((AsyncInvoker)m_classifier_business_rule).ProcessFinish -= new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(ExecuteEvent);

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Implementation of INavegable

		//Retorna el título que aparecerá en la barra de titulo de o2s - contamatica.
		public string GetTitleBar()
		{
			return Elredor.Multilenguaje.Multilenguaje.GetString("msgIDClasificadorControl");
		}

		//Si un control IUNAvegadoc no puede tener mas de una instancia, este método debera retorar <b>false</b>.
		public bool CanHaveMultipleInstances()
		{
			return false;
		}

		public bool CanCloseNow()
		{
			return true;
		}

		/// <summary>
		/// Activating reloads the documents for the current filter. Deactivating only clears the
		/// flag, so filter changes and RefreshData calls are ignored until the next activation.
		/// </summary>
		public void SetActive(bool is_active)
		{
			m_is_active = is_active;
			if (m_is_active)
			{
				RefreshData();
			}
		}

		public event EventHandler ChangeFilter
		{
			add { m_wf_ChangeFilter += value; }
			remove { m_wf_ChangeFilter -= value; }
		}

		/// <summary>
		/// Reads the live filter control, not the stored m_filter.
		/// </summary>
		public XElement GetCurrentFilter()
		{
			return m_control_filtro.GetCurrentFilter();
		}

		public bool SetFilterValues(XElement filter_values)
		{
			return m_control_filtro.SetFilterValues(filter_values);
		}

		#endregion

		#region Implementation of INavegaDocControl

		public List<string> GetCurrentSelectedDocumentGUIDs()
		{
			return CloseImageControl.GetActiveGUIDDocumentList();
		}

		/// <summary>
		/// forceReload is not used; this reloads exactly as RefreshData() does.
		/// </summary>
		public bool RefreshData(bool forceReload)
		{
			return RefreshData();
		}

		/// <summary>
		/// Reloads only while active, and returns true either way.
		/// </summary>
		public bool RefreshData()
		{
			bool result = true;

			if (m_is_active)
			{
				XElement filter_values = m_control_filtro.GetCurrentFilter();
				LoadDocuments(filter_values);
			}
			return result;
		}

		public bool SetUserProfile(UserProfile current_user_profile)
		{
			m_user_profile = current_user_profile;

			return true;
		}

		/// <summary>
		/// The delegate is copied to a local before the null check, so a handler removed between
		/// the check and the call cannot leave a null to invoke.
		/// </summary>
		public virtual void OnChangeFilter(EventArgs e)
		{
			EventHandler change_filter = m_wf_ChangeFilter;
			if (change_filter != null)
			{
				change_filter(this, e);
			}
		}

		public event EventHandler DocumentSelectionChange
		{
			add { m_wf_DocumentSelectionChange += value; }
			remove { m_wf_DocumentSelectionChange -= value; }
		}

		public virtual void OnDocumentSelectionChange(EventArgs e)
		{
			EventHandler doc_selection_change = m_wf_DocumentSelectionChange;
			if (doc_selection_change != null)
			{
				doc_selection_change(this, e);
			}
		}

		#endregion

		
		/// <summary>
		/// Count of file imports and scans handed to the classifier rule whose completion has not
		/// yet arrived. The completion that brings it back to zero selects a document in the
		/// viewer.
		/// </summary>
		private int m_imported_files;
		/// <summary>
		/// Guid of the document to select once all pending file imports have completed; it is
		/// cleared after that selection.
		/// </summary>
		private string m_last_document_guid = string.Empty;

		///<summary>
		///Muestra los documentos filtrados por tipo
		///</summary>
		public void LoadDocuments(DocumentEnums.Type document_type)
		{
			// UNDEFINED_TYPE loads nothing. This overload copies m_filter, so m_filter must
			// already be set, as LoadDocuments(XElement) and OnFilterChange do.
			if (document_type != DocumentEnums.Type.UNDEFINED_TYPE)
			{
				// XElement's copy constructor makes a deep copy, so the background call works on a
				// snapshot even if m_filter is replaced meanwhile.
				XElement filter_copy = new XElement(m_filter);

				// Unclassified documents are always fetched again from the rule: the cache entry
				// and viewer are cleared now and refilled by the LoadDocuments completion. Any
				// other type is painted straight from the cache without a background call.
				if (document_type == DocumentEnums.Type.UNCLASSIFIED_TYPE)
				{
					m_doc_documentBox.CleanDocumentTypeBox(m_filter, DocumentEnums.Type.UNCLASSIFIED_TYPE);
					this.CloseImageControl.Clean();

					m_classifier_business_rule.Invoke(delegate
				                    {
				                        return m_classifier_business_rule.GetUnclassifiedDocumentList(filter_copy);
				                    }, "LoadDocuments");
					ShowProgressBar(Multilenguaje.GetString("msgLoadingDocuments"));
				}
				else
				{
					RenderDocuments(filter_copy, document_type);
				}

			}
		}

		public void LoadDocuments(XElement current_filters)
		{
			DocumentEnums.Type document_type;
			document_type = FiltersHelper.GetFilteredDocumentType(current_filters);

			// Stored before the type overload runs, because that overload copies m_filter.
			m_filter = current_filters;
			LoadDocuments(document_type);
		}

		

		/// <summary>
		/// Retypes the selected documents. The cache moves their entries from the filtered type to
		/// newEff2Type, the viewer drops them, and the rule changes the type in the background; the
		/// ChangeDocumentType completion only closes the progress bar. Nothing happens when nothing
		/// is selected.
		/// </summary>
		public void ChangeEff2TypeForSelectedDocuments(DocumentEnums.Type newEff2Type)
		{
			List<string> documentGuidList;
			documentGuidList = this.CloseImageControl.GetActiveGUIDDocumentList();
			if (documentGuidList.Count > 0)
			{
				XElement filter_values;
				filter_values = this.GetCurrentFilter();

				DocumentEnums.Type filtered_document_type;
				filtered_document_type = FiltersHelper.GetFilteredDocumentType(filter_values);

				UpdateDocumentInBoxDocument(filter_values, documentGuidList, filtered_document_type, newEff2Type);
				this.CloseImageControl.DeleteSelectedDocuments();
				m_classifier_business_rule.Invoke(delegate
				                                  {
				                                      return m_classifier_business_rule.ChangeEff2Type(documentGuidList, newEff2Type, filter_values);
				                                  }, "ChangeDocumentType");
				
				
				this.ShowProgressBar(Multilenguaje.GetString("msgLoadingOrModifingDocuments"));
			}
		}

		/// <summary>
		/// Splits each selected document that has more than one page and is still pending import,
		/// with one background DisJoinDocument call per document. A single-page document gets a
		/// warning; a multi-page document that is not pending sets the flag behind the second
		/// warning. Only the split documents are removed from the cache afterwards; the completion
		/// adds the new pieces and reloads.
		/// </summary>
		public void DisJoinDocuments()
		{
			List<XElement> documentos_sin_clasificar;
			documentos_sin_clasificar = this.CloseImageControl.GetSelectedDocuments();
			
			if (documentos_sin_clasificar.Count > 0)
			{
				bool document_to_split_all_pages_ok = true;
				List<string> list_of_divided_docs_guids;
				list_of_divided_docs_guids = new List<string>();

				foreach (XElement document in documentos_sin_clasificar)
				{
					//La factura solo se puede separar si existe más de una pagina
					if (DocumentWraper.GetPageCount(document) > 1)
					{
						//tratamos de separar las páginas unicamente si el documento está pendiente de importar
						if (isDocumentPendingToImport(document))
						{
							// Declared inside the loop, so each queued delegate splits its own
							// document.
							string doc_guid = DocumentWraper.GetGuid(document);
							list_of_divided_docs_guids.Add(doc_guid);

							m_classifier_business_rule.Invoke(delegate
							                                  {
							                                      return m_classifier_business_rule.CreateSeparatedDocumentsFromEff2(doc_guid);
							                                  }, "DisJoinDocument");
					
							this.ShowProgressBar(Multilenguaje.GetString("msgSplittingPagesAndCreateNew"));
						}
						else
						{
							document_to_split_all_pages_ok = false;
						}
					}
					else
					{
						MessageBox.Show(Multilenguaje.GetString("msgOnlyMultiPagesDocumentCanBeSplited"),
						                Multilenguaje.GetString("msgTitleInformation"),
						                MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}

					if (!document_to_split_all_pages_ok)
					{
						MessageBox.Show(Multilenguaje.GetString("msgOnlyNonSelfBilledDocumentCanBeSplited"),
						                Multilenguaje.GetString("msgTitleImportantComunication"),
						                MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}

				if (list_of_divided_docs_guids.Count > 0)
				{
					XElement filter_values;
					DocumentEnums.Type filtered_document_type;

					filter_values = m_control_filtro.GetCurrentFilter();
					filtered_document_type =
						FiltersHelper.GetFilteredDocumentType(filter_values);

					RemoveDocumentsFromDocumentBox(filter_values, filtered_document_type, list_of_divided_docs_guids);
				}
			}
		}

		/// <summary>
		/// True only when the import state is PENDING_TO_IMPORT.
		/// </summary>
		private static bool isDocumentPendingToImport(XElement doc)
		{
			DocumentEnums.ImportState import_state;
			import_state = DocumentWraper.GetImportState(doc);

			bool result = (import_state == DocumentEnums.ImportState.PENDING_TO_IMPORT);
			return result;
		}

		/// <summary>
		/// True when every document is pending import, and also for an empty list; it stops at the
		/// first document that is not pending.
		/// </summary>
		private static bool isDocumentPendingToImport(List<XElement> docs)
		{
			bool result = true;

			foreach (XElement doc in docs)
			{
				result = isDocumentPendingToImport(doc);
				if (!result)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Joins the selected documents, keeping the type currently chosen in the filter.
		/// </summary>
		public void JoinDocuments()
		{
			XElement filter_values;
			DocumentEnums.Type filtered_eff2_type;

			filter_values = m_control_filtro.GetCurrentFilter();
			filtered_eff2_type = FiltersHelper.GetFilteredDocumentType(filter_values);

			CreateMultiPageEDoc(filtered_eff2_type);
		}

		/// <summary>
		/// Joins two or more selected documents, all pending import, into one multi-page document.
		/// A selection of one or none does nothing, and any non-pending document shows a message
		/// instead.
		/// </summary>
		public void CreateMultiPageEDoc(DocumentEnums.Type eff2Type)
		{
			List<XElement> documentos_sin_clasificar;
			documentos_sin_clasificar = this.CloseImageControl.GetSelectedDocuments();

			if (documentos_sin_clasificar.Count > 1)
			{
				if (isDocumentPendingToImport(documentos_sin_clasificar))
				{
					List<string> list_of_joint_docs;

					list_of_joint_docs = new List<string>();
					foreach (XElement document in documentos_sin_clasificar)
					{
						string doc_guid = DocumentWraper.GetGuid(document);
						list_of_joint_docs.Add(doc_guid);
					}

					XElement filter_values;
					DocumentEnums.Type filtered_eff2_type;
					filter_values = m_control_filtro.GetCurrentFilter();
					filtered_eff2_type =
						FiltersHelper.GetFilteredDocumentType(filter_values);

					// With UNDEFINED_TYPE, the filtered type is kept for filing the result; the
					// rule itself still receives eff2Type as given.
					if (eff2Type == DocumentEnums.Type.UNDEFINED_TYPE)
					{
						m_newclf_eff2type = FiltersHelper.GetFilteredDocumentType(filter_values);
						
					}
					else
					{
						m_newclf_eff2type = eff2Type;
					}

					// The source documents leave the cache and viewer now; the CreateMultiPageEDoc
					// completion adds the joined document back.
					RemoveDocumentsFromDocumentBox(filter_values, filtered_eff2_type, list_of_joint_docs);
					this.CloseImageControl.DeleteSelectedDocuments();
					m_classifier_business_rule.Invoke(delegate
					                                  {
					                                      return m_classifier_business_rule.
					                                      	CreateMultiPageEDoc(list_of_joint_docs, eff2Type,
					                                      	                    filter_values);
					                                  }, "CreateMultiPageEDoc");
					this.ShowProgressBar(Multilenguaje.GetString("msgJoinDocumentsPages"));
				}
				else
				{
					MessageBox.Show(Multilenguaje.GetString("msgOnlyNonSelfBilledDocumentCanBeJoined"),
					                Multilenguaje.GetString("msgTitleImportantComunication"), MessageBoxButtons.OK,
					                MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Queues one AddUnClassifiedDocument call per file. All calls share the same filter and
		/// start time, and each file's position in the array is its page number: for files a, b and
		/// c the numbers are 1, 2 and 3. Each call raises m_imported_files by one, and its
		/// completion lowers it again.
		/// </summary>
		public void ImportImages(string[] images, bool import_files_as_documents)
		{
			XElement filter_values;
			filter_values = GetCurrentFilter();

			DateTime tiempo_ini;
			tiempo_ini = DateTime.Now;

			int i;
			i = 1;
			foreach (string image in images)
			{
				// Declared inside the loop, so each queued delegate captures its own page number
				// and file name.
				string file_name;
				int numero_page;
				numero_page = i++;
				file_name = Path.GetFileNameWithoutExtension(image);
				m_classifier_business_rule.Invoke(delegate { return
				                                                 	m_classifier_business_rule.AddUnClassifiedDocument
				                                                 	(image, filter_values, tiempo_ini,
				                                                 	 numero_page, import_files_as_documents,
				                                                 	 file_name);},"AddUnClassifiedDocument");
				

				// The first active document in the viewer is kept as the one to select after the
				// imports; if none is active, the completion takes the first guid it receives.
				List<string> document_guids = CloseImageControl.GetActiveGUIDDocumentList();
				if (document_guids.Count > 0)
				{
					m_last_document_guid = document_guids[0];
				}

				ShowProgressBar(Multilenguaje.GetString("msgProcessingPDFFile"));
				m_imported_files++;
			}
		}

		/// <summary>
		/// Lets the user pick one or more image or PDF files and imports them with
		/// import_files_as_documents set to false; ImportDocuments opens the same dialog and passes
		/// true.
		/// </summary>
		public void ImportImages()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.AddExtension = true;
			dlg.FileName = string.Empty;
			dlg.Multiselect = true;

			dlg.Title = "Importación de imagenes";
			dlg.Filter = @"Todos los documentos(*.tif;*.tiff;*.jpg;*.jpeg;*.bmp;*.gif;*.pdf)|*.tif;*.tiff;*.jpg;*.jpeg;*.bmp;*.gif;*.pdf|" +
			             @"Imágenes (*.jpg,*.jpeg,*.bmp,*.gif)|*.jpg;*.jpeg;*.bmp;*.gif|" +
						 @"Ficheros TIFF (*.tiff,*.tif)|*.tiff;*.tif|" +
						 @"Ficheros PDF(*.pdf)|*.pdf";

			DialogResult result;
			result = dlg.ShowDialog();
			if (result == DialogResult.OK)
			{
				//esta linea trata de evitar el problema que ocurría con contamatica cuando intentabamos cargar un tiff de varias páginas desde la escucha de carpetas
				Application.DoEvents();

				ImportImages(dlg.FileNames, false);

			}	
		}

		public void ImportDocuments()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.AddExtension = true;
			dlg.FileName = string.Empty;
			dlg.Multiselect = true;

			dlg.Title = "Importación de documentos";
			dlg.Filter = @"Todos los documentos(*.tif;*.tiff;*.jpg;*.jpeg;*.bmp;*.gif;*.pdf)|*.tif;*.tiff;*.jpg;*.jpeg;*.bmp;*.gif;*.pdf|" +
			             @"Imágenes (*.jpg,*.jpeg,*.bmp,*.gif)|*.jpg;*.jpeg;*.bmp;*.gif|" +
			             @"Ficheros TIFF (*.tiff,*.tif)|*.tiff;*.tif|" +
			             @"Ficheros PDF(*.pdf)|*.pdf";

			DialogResult result;
			result = dlg.ShowDialog();

			if (result == DialogResult.OK)
			{
				//esta linea trata de evitar el problema que ocurría con contamatica cuando intentabamos cargar un tiff de varias páginas desde la escucha de carpetas
				Application.DoEvents();
			
				ImportImages(dlg.FileNames, true);
			}
		}

		/// <summary>
		/// Only lets the user choose the image source; it subscribes to no scan event.
		/// </summary>
		public void ScannerSelection()
		{
			Scanner escaner = new Scanner(this.FindForm());
			escaner.SelectImageSource();
			
			escaner = null;
		}

		/// <summary>
		/// Starts an acquisition whose images arrive in OnScanFinish; it differs from StartScanner
		/// only in the first argument passed to Acquire.
		/// </summary>
		public void ScannerSettings(bool useDefaultSettings, int profile)
		{
			Scanner escaner = new Scanner(this.FindForm());
			escaner.EndScanEvent += new Scanner.EndScanEventHandler(OnScanFinish);
			escaner.Acquire(true, useDefaultSettings, profile);
		
			escaner = null;
		}

		/// <summary>
		/// Each scanned image (multipage TIFF) is added as an unclassified document; the result comes
		/// back through OnProcessFinish as "AddUnClassifiedPage". The scanner closes its stream as
		/// soon as this returns, so the rules read a copy of it.
		/// </summary>
		private void OnScanFinish(Stream stream)
		{
			XElement filter_values = GetCurrentFilter();
			MemoryStream scanned = new MemoryStream();
			stream.CopyTo(scanned);
			// CopyTo leaves the copy's position at its end, so it is rewound to let the rule read
			// the image from the start.
			scanned.Position = 0;
			m_classifier_business_rule.Invoke(delegate { return m_classifier_business_rule.AddUnClassifiedDocument(scanned, filter_values, string.Empty); }, "AddUnClassifiedPage");
			m_imported_files++;
			ShowProgressBar(Multilenguaje.GetString("msgProcessingPDFFile"));
		}

		public void StartScanner(bool useDefaultSettings, int profile)
		{
			Scanner escaner = new Scanner(this.FindForm());
			escaner.EndScanEvent += new Scanner.EndScanEventHandler(OnScanFinish);
			escaner.Acquire(false, useDefaultSettings, profile);
		
			escaner = null;
		}


		/// <summary>
		/// Asks for confirmation, showing the number of selected documents. On OK the documents
		/// leave the cache and viewer at once, and the recycle-bin rule deletes them in the
		/// background.
		/// </summary>
		public void DeleteSelectedDocuments()
		{
			List<string> selectedDocumentIDs = GetCurrentSelectedDocumentGUIDs();

			if (selectedDocumentIDs.Count == 0)
			{
				// Si el usuario no ha seleccionado ninguna factura, se le indica mediante un MessageAlert que tiene que seleccionar al menos una, y se sale de
				// la función.
				MessageBox.Show(Elredor.Multilenguaje.Multilenguaje.GetString("msgSelectAtLeastOneDocument"),
								Elredor.Multilenguaje.Multilenguaje.GetString("msgInformationCaption"),
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			DialogResult userConfirmationToProceed = MessageBox.Show(String.Format(Elredor.Multilenguaje.Multilenguaje.GetString("msgDeleteSelectedDocuments"), selectedDocumentIDs.Count),
																	Elredor.Multilenguaje.Multilenguaje.GetString("msgTitleImportantComunication"),
																	MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

			if (userConfirmationToProceed == DialogResult.OK)
			{
				DocumentEnums.Type eff2type;
				eff2type = FiltersHelper.GetFilteredDocumentType(GetCurrentFilter());
				XElement filter_values;
				filter_values = GetCurrentFilter();
				RemoveDocumentsFromDocumentBox(filter_values, eff2type, selectedDocumentIDs);

				m_recycleBinBR.Invoke(delegate
				                      {
				                          return m_recycleBinBR.DeleteDocuments(selectedDocumentIDs);
				                      }, "DeleteSelectedDocuments");

				this.CloseImageControl.DeleteSelectedDocuments();
				ShowProgressBar(Multilenguaje.GetString("msgDeleteDocumentsOnProgress"));
			}
		}
		

		/// <summary>
		/// Sends the selected documents to the flow as invoice_type and does nothing when nothing
		/// is selected; its completion only closes the progress bar.
		/// </summary>
		public void SendSelectedNonClassifiedDocumentsToFlow(DocumentEnums.Type invoice_type)
		{
			List<string> selected_documents = this.CloseImageControl.GetActiveGUIDDocumentList();

			if (selected_documents.Count > 0)
			{
				XElement filter_values;
				filter_values = this.GetCurrentFilter();
				DocumentEnums.Type eff2type;
				eff2type = FiltersHelper.GetFilteredDocumentType(filter_values);
				RemoveDocumentsFromDocumentBox(filter_values, eff2type, selected_documents);
				

				m_classifier_business_rule.Invoke(delegate { return m_classifier_business_rule.SendNonClassifiedDocumentsToFlow(selected_documents, filter_values, invoice_type); }, "SendNonClassifiedDocumentsToFlow");
				CloseImageControl.DeleteDocuments(selected_documents);
				BeginProcessEvent(this, Multilenguaje.GetString("msgSendDocumentsToFlowWindow"));
			}
		}

		/// <summary>
		/// With multiPageInvoice, the selection is first joined into one document inside the
		/// background call, and only that new document gets the type and accounting status.
		/// Otherwise every selected document gets them.
		/// </summary>
		public void CreateSelectedNonClassifiedDocumentAndSetContabilizado(DocumentEnums.Type invoice_type, bool multiPageInvoice, DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
		{
			
			List<string> documentos_sin_clasificar = this.CloseImageControl.GetActiveGUIDDocumentList();

			if (documentos_sin_clasificar.Count > 0)
			{
				XElement filter_values;
				filter_values = this.GetCurrentFilter();
				DocumentEnums.Type filtered_document_type;
				filtered_document_type = FiltersHelper.GetFilteredDocumentType(filter_values);

				RemoveDocumentsFromDocumentBox(filter_values, filtered_document_type, documentos_sin_clasificar);
				
				if (multiPageInvoice)
				{
					m_classifier_business_rule.Invoke(delegate
				                             {
				                             	XElement result = m_classifier_business_rule.CreateMultiPageEDoc(documentos_sin_clasificar, invoice_type, filter_values);
																List<string> documentGuid = new List<string>();
																documentGuid.Add(DocumentWraper.GetGuid(result));
				                                return m_classifier_business_rule.ChangeEff2TypeAndAccountingStatus(documentGuid, invoice_type, accountingStatus, accountingStatusSrc, filter_values);
				                             }, "CreateSelectedNonClassifiedDocumentAndSetContabilizado");
				}
				else
				{
					m_classifier_business_rule.Invoke(delegate { return m_classifier_business_rule.ChangeEff2TypeAndAccountingStatus(documentos_sin_clasificar, invoice_type, accountingStatus, accountingStatusSrc, filter_values); }, "CreateSelectedNonClassifiedDocumentAndSetContabilizado");
				}

				CloseImageControl.DeleteDocuments(documentos_sin_clasificar);
				BeginProcessEvent(this, Multilenguaje.GetString("msgSendDocumentsToFlowWindow"));
			}
		}

		/// <summary>
		/// Works like SendSelectedNonClassifiedDocumentsToFlow, but the rule joins the pages; it
		/// completes under the same SendNonClassifiedDocumentsToFlow id.
		/// </summary>
		public void SendSelectedNonClassifiedDocumentsJoiningPagesToFlow(DocumentEnums.Type invoice_type)
		{
			List<string> selected_documents = this.CloseImageControl.GetActiveGUIDDocumentList();
			if (selected_documents.Count > 0)
			{
				XElement filter_values;
				filter_values = this.GetCurrentFilter();
				DocumentEnums.Type eff2type;
				eff2type = FiltersHelper.GetFilteredDocumentType(filter_values);
				RemoveDocumentsFromDocumentBox(filter_values, eff2type, selected_documents);
				m_classifier_business_rule.Invoke(delegate
				                                  {
				                                      return
				                                      	m_classifier_business_rule.
				                                      		SendNonClassifiedDocumentsJoiningPagesToFlow(
				                                      			selected_documents, filter_values, invoice_type);
				                                  }, "SendNonClassifiedDocumentsToFlow");
				CloseImageControl.DeleteDocuments(selected_documents);
				BeginProcessEvent(this, Multilenguaje.GetString("msgSendDocumentsToFlowWindow"));
			}
		}

		/// <summary>
		/// The check counts one document, since the selection is sent joined. ECA callers pass the
		/// invoice date of the first period data and 1 to Utils.ComprobarSaldoECA; other callers
		/// ask for a validation type. A failed check returns false before anything changes;
		/// otherwise the method returns true even when nothing is selected.
		/// </summary>
		public bool SendNonClassifiedDocumentsToSeverAndJoinPages(Session session, DocumentEnums.Type invoice_type)
		{
			List<string> selected_documents_guids = GetCurrentSelectedDocumentGUIDs();
			XElement filter_values = GetCurrentFilter();
			// ECA callers keep this default; other callers replace it with the result of
			// Utils.GetValidationType, and a null or empty result aborts.
			string validationType = Constants.INVOICE_VALIDATION;

			if (m_current_profile.callerId == NavegadocProfile.CallerId.ECA)
			{
				string feFromDocument = FiltersHelper.GetFirstPeriodata(filter_values).Attribute(Constants.TAG_DOC_FECHAFACTURA).Value;
				bool accepted = Utils.ComprobarSaldoECA(feFromDocument, 1);
				if(!accepted)
				{
					return false;
				}
			}
			else
			{
				validationType = Utils.GetValidationType(1, session);
				if(string.IsNullOrEmpty(validationType))
				{
					return false;
				}
			}

			if (selected_documents_guids.Count > 0)
			{
				m_classifier_business_rule.Invoke(
					delegate
						{
							return
								m_classifier_business_rule.CreateDocumentJoinAndSendDocumentToContamaticaServer(
									selected_documents_guids, m_batchManager, validationType, invoice_type, filter_values);
						}, "SendNonClassifiedDocumentsToSever");

				CloseImageControl.DeleteDocuments(selected_documents_guids);
				ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
			}
			return true;
		}

		/// <summary>
		/// Uses the same check as the joining variant, but counted over every selected document:
		/// with 4 selected, 4 is passed to ComprobarSaldoECA or GetValidationType. Passing
		/// documents leave the cache and viewer before the background send.
		/// </summary>
		public bool SendNonClassifiedDocumentsToSever(Session session, DocumentEnums.Type invoice_type)
		{
			
			XElement current_filter_values;
			DocumentEnums.Type filtered_document_type;
			current_filter_values = GetCurrentFilter();
			filtered_document_type = FiltersHelper.GetFilteredDocumentType(current_filter_values);

			List<string> selected_document_guids;
			selected_document_guids = GetCurrentSelectedDocumentGUIDs();

			string validationType = Constants.INVOICE_VALIDATION;

			if (m_current_profile.callerId == NavegadocProfile.CallerId.ECA)
			{
				string feFromDocument = FiltersHelper.GetFirstPeriodata(current_filter_values).Attribute(Constants.TAG_DOC_FECHAFACTURA).Value;
				bool accepted = Utils.ComprobarSaldoECA(feFromDocument, selected_document_guids.Count);
				
				if (!accepted)
				{
					return false;
				}
			}
			else
			{
				validationType = Utils.GetValidationType(selected_document_guids.Count, session);
			
				if (string.IsNullOrEmpty(validationType))
				{
					return false;
				}
			}

			if (selected_document_guids.Count > 0)
			{
				RemoveDocumentsFromDocumentBox(current_filter_values, filtered_document_type, selected_document_guids);

				m_classifier_business_rule.Invoke(delegate
                                      {
                                          return m_classifier_business_rule.CreateDocumentAndSendDocumentToContamaticaServer(selected_document_guids, m_batchManager, validationType, invoice_type, current_filter_values);
                                      }, "SendNonClassifiedDocumentsToSever");

				CloseImageControl.DeleteDocuments(selected_document_guids);
				ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
			}

			return true;
		}

		public bool SendSelectedDocumentsToContamaticaServer(Session session)
		{
			List<string> selected_document_guids = GetCurrentSelectedDocumentGUIDs();
			return SendDocumentsToContamaticaServer(selected_document_guids, session);
		}

		/// <summary>
		/// Shared by the send-selected and send-all paths. The check runs before the list is looked
		/// at, even for an empty list; on success the documents leave the cache and viewer, and the
		/// rule sends them with the batch manager and the validation type.
		/// </summary>
		public bool SendDocumentsToContamaticaServer(List<string> selected_guid_documents_to_send, Session session)
		{

			string validationType = Constants.INVOICE_VALIDATION;

			if (m_current_profile.callerId == NavegadocProfile.CallerId.ECA)
			{
				string feFromDocument = FiltersHelper.GetFirstPeriodata(GetCurrentFilter()).Attribute(Constants.TAG_DOC_FECHAFACTURA).Value;
				bool accepted = Utils.ComprobarSaldoECA(feFromDocument, selected_guid_documents_to_send.Count);
				
				if (!accepted)
				{
					return false;
				}
			}
			else
			{
				validationType = Utils.GetValidationType(selected_guid_documents_to_send.Count, session);
			
				if (string.IsNullOrEmpty(validationType))
				{
					return false;
				}
			}

			if (selected_guid_documents_to_send.Count > 0)
			{
				XElement filter_values;

				filter_values = GetCurrentFilter();

				DocumentEnums.Type eff2type;
				eff2type = FiltersHelper.GetFilteredDocumentType(filter_values);

				RemoveDocumentsFromDocumentBox(filter_values, eff2type, selected_guid_documents_to_send);
				m_classifier_business_rule.Invoke(delegate
				                                  {
				                                      return
				                                      	m_classifier_business_rule.SendDocumentsToContamaticaServer(
				                                      		selected_guid_documents_to_send, m_batchManager,
				                                      		validationType);
				                                  }, "SendDocumentsToContamaticaServer");

				CloseImageControl.DeleteDocuments(selected_guid_documents_to_send);
				ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
			}
			return true;
		}

		public void SendSelectedDocumentsToContamaticaFlow()
		{
			List<string> selected_document_guids = CloseImageControl.GetActiveGUIDDocumentList();
			SendDocumentsToContamaticaFlow(selected_document_guids);
		}

		/// <summary>
		/// Removes the given documents from the cache and viewer, and adds them to the flow in the
		/// background under the SendToContamaticaFlow id.
		/// </summary>
		private void SendDocumentsToContamaticaFlow(List<string> selected_guid_documents_to_send)
		{
			XElement filter_values;
			DocumentEnums.Type eff2type;

			filter_values = GetCurrentFilter();

			eff2type = FiltersHelper.GetFilteredDocumentType(filter_values);

			RemoveDocumentsFromDocumentBox(filter_values, eff2type, selected_guid_documents_to_send);
			m_classifier_business_rule.Invoke(delegate
			                                  {
			                                      return
			                                      	m_classifier_business_rule.AddDocumentsToContamaticaFlow(
			                                      		selected_guid_documents_to_send);
			                                  }, "SendToContamaticaFlow");

			CloseImageControl.DeleteDocuments(selected_guid_documents_to_send);
			ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
		}

		/// <summary>
		/// Sends every cached document of the filtered type, not just the selection; nothing is
		/// sent when the cache holds none.
		/// </summary>
		public bool SendAllDocumentsToContamaticaFlow()
		{
			DocumentEnums.Type document_type_selected = DocumentTypeSelectedByCombo();
			XElement filter_values;
			filter_values = m_control_filtro.GetCurrentFilter();
			List<XElement> document_list;
			document_list = m_doc_documentBox.GetDocuments(filter_values, document_type_selected);
			List<string> selected_document_guids = new List<string>();
			foreach (XElement document in document_list)
			{
				selected_document_guids.Add(DocumentWraper.GetGuid(document));
			}
			if (selected_document_guids.Count > 0)
			{
				RemoveDocumentsFromDocumentBox(filter_values, document_type_selected, selected_document_guids);
				SendDocumentsToContamaticaFlow(selected_document_guids);
			}
			return true;
		}

		public bool SendSelectedNonClassifiedDocumentToValidate()
		{
			List<string> selected_document_guids = GetCurrentSelectedDocumentGUIDs();
			return SendNonClassifiedDocumentToValidate(selected_document_guids);
		}

		/// <summary>
		/// With multiPageInvoice, the selection is joined into one document in the background and
		/// that document goes to validation. Otherwise the documents are retyped first and then
		/// created for validation with m_filter, the filter stored by the last load or filter
		/// change.
		/// </summary>
		public void CreateSelectedNonClassifiedDocumentToValidate(DocumentEnums.Type invoice_type, bool multiPageInvoice)
		{
			List<string> documentos_sin_clasificar = this.CloseImageControl.GetActiveGUIDDocumentList();
			XElement filter_values;
			filter_values = this.GetCurrentFilter();
			DocumentEnums.Type filtered_document_type;
			filtered_document_type = FiltersHelper.GetFilteredDocumentType(filter_values);

			RemoveDocumentsFromDocumentBox(filter_values, filtered_document_type, documentos_sin_clasificar);
			if (multiPageInvoice)
			{
				m_classifier_business_rule.Invoke(delegate
				                                  {
				                                      XElement result =
				                                      	m_classifier_business_rule.CreateMultiPageEDoc(
				                                      		documentos_sin_clasificar, invoice_type, filter_values);
				                                      List<string> documentGuid = new List<string>();
				                                      documentGuid.Add(DocumentWraper.GetGuid(result));
				                                      return m_classifier_business_rule.SendNonClassifiedDocumentToValidate(documentGuid);
				                                  }, "CreateSelectedNonClassifiedDocumentToValidate");
			}
			else
			{
				m_classifier_business_rule.Invoke(
						delegate
                        {
                            m_classifier_business_rule.ChangeEff2Type(documentos_sin_clasificar, invoice_type, filter_values);
                			return m_classifier_business_rule.CreateSelectedNonClassifiedDocumentToValidate(documentos_sin_clasificar,
                                                                        invoice_type,
                                                                        m_filter);
                        }, "CreateSelectedNonClassifiedDocumentToValidate");
			}

			this.CloseImageControl.DeleteDocuments(documentos_sin_clasificar);

			ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
		}

		/// <summary>
		/// Creates documents from the selection with the given type and accounting status, passing
		/// m_filter to the rule, and removes them from the cache and viewer at once.
		/// </summary>
		public void CreateSelectedNonClassifiedDocumentToAccountingStatus(DocumentEnums.Type invoice_type, DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
		{
			XElement filter_values;
			filter_values = this.GetCurrentFilter();
			DocumentEnums.Type filtered_document_type;
			filtered_document_type = FiltersHelper.GetFilteredDocumentType(filter_values);

			List<string> documentos_sin_clasificar = this.CloseImageControl.GetActiveGUIDDocumentList();
			RemoveDocumentsFromDocumentBox(filter_values, filtered_document_type, documentos_sin_clasificar);

			m_classifier_business_rule.Invoke(delegate
			                                  {
			                                      return m_classifier_business_rule.CreateSelectedNonClassifiedDocumentAndSetAccountingStatus(documentos_sin_clasificar,
			                                                                                              invoice_type, accountingStatus, accountingStatusSrc, m_filter);
			                                  }, "CreateSelectedNonClassifiedDocumentToAccountingStatus");

			CloseImageControl.DeleteDocuments(documentos_sin_clasificar);
			ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
		}

		private bool SendNonClassifiedDocumentToValidate(List<string> selected_guid_documents_to_send)
		{
			XElement filter_values;
			DocumentEnums.Type eff2type;
			
			filter_values = GetCurrentFilter();
			eff2type = FiltersHelper.GetFilteredDocumentType(filter_values);
			
			RemoveDocumentsFromDocumentBox(filter_values, eff2type, selected_guid_documents_to_send);
			m_classifier_business_rule.Invoke(delegate { return m_classifier_business_rule.SendNonClassifiedDocumentToValidate(selected_guid_documents_to_send); }, "SendNonClassifiedDocumentToValidate");
			CloseImageControl.DeleteDocuments(selected_guid_documents_to_send);
			ShowProgressBar(Multilenguaje.GetString("msgSavingDocuments"));
			return true;
		}

		
		/// <summary>
		/// Collects every cached document of the filtered type and passes the guids to
		/// SendDocumentsToContamaticaServer; it returns true in all cases.
		/// </summary>
		public bool SendAllDocumentsToContamaticaServer(Session session)
		{
			DocumentEnums.Type document_type_selected;
			document_type_selected = this.DocumentTypeSelectedByCombo();
			XElement filter_values;
			filter_values = m_control_filtro.GetCurrentFilter();
			List<XElement> document_list;
			document_list = m_doc_documentBox.GetDocuments(filter_values, document_type_selected);
			List<string> selected_document_guids = new List<string>();
			foreach (XElement document in document_list)
			{
				selected_document_guids.Add(DocumentWraper.GetGuid(document));
			}
			if (selected_document_guids.Count > 0)
			{
				SendDocumentsToContamaticaServer(selected_document_guids, session);
			}
			return true;
		}

		/// <summary>
		/// Paints the list and makes its first document active; an empty list clears the viewer.
		/// </summary>
		private void RenderDocuments(List<XElement> document_list)
		{
			if (document_list.Count > 0)
			{
				CloseImageControl.PaintDocuments(document_list, DocumentWraper.GetGuid(document_list[0]));
			}
			else
			{
				CloseImageControl.Clean();
			}
		}

		/// <summary>
		/// Handles each completion on the UI thread: e is the result, result is the operation id
		/// and error is any failure. A disposed control ignores late completions. An error shows
		/// its message and still closes the progress bar; a known id closes it after its update,
		/// while an unknown id without an error leaves it open.
		/// </summary>
		private void OnProcessFinish(object e, string result, Exception error)
		{
			if (IsDisposed)
			{
				return;
			}
			bool close_progress_bar = true;

			if (error == null)
			{
				switch (result)
				{
					// Reload requested by the viewer: the fresh document replaces its cache entry
					// under the filtered type and is repainted.
					case "LoadMultiPageDocument":
						{
							XElement document = e as XElement;
							DocumentEnums.Type document_type_selected = this.DocumentTypeSelectedByCombo();
							XElement filter_values = GetCurrentFilter();

							UpdateDocumentInBoxDocument(filter_values, document, document_type_selected);
							RefreshDocumentInViewer(document);
						}
						break;
					case "CreateMultiPageEDoc":
						{
							XElement document = e as XElement;
							if (document != null)
							{
								XElement filter_values = GetCurrentFilter();
								// A joined document with NONE_TYPE is filed under the type chosen
								// for the join, and any other under its own type. The viewer shows
								// it only when the chosen type matches the filter's current type.
								if (DocumentWraper.GetType(document) == DocumentEnums.Type.NONE_TYPE)
								{
									UpdateBoxDataView(filter_values, document, m_newclf_eff2type);
								}
								else
								{
									UpdateBoxDataView(filter_values, document);
								}

								if (m_newclf_eff2type == DocumentTypeSelectedByCombo())
								{
									CloseImageControl.AddDocument(document);
									CloseImageControl.SelectDocument(DocumentWraper.GetGuid(document));
								}
							}
						}
						break;
					case "DisJoinDocument":
						{
							XElement documents_xml = e as XElement;
							DocumentEnums.Type document_type_selected = DocumentTypeSelectedByCombo();
							XElement filter_values = GetCurrentFilter();
							if (documents_xml != null)
							{
								// Each Document element anywhere in the returned XML is one piece
								// of the split and is filed under the filtered type; RefreshData
								// then reloads the view.
								foreach (XElement document in documents_xml.XPathSelectElements("//Document"))
								{
									UpdateBoxDataView(filter_values, document, document_type_selected);
								}
								RefreshData();
							}
						}
						break;
					// These operations updated the cache and viewer before they started, so their
					// completion only closes the progress bar.
					case "SendNonClassifiedDocumentToValidate":
					case "CreateSelectedNonClassifiedDocumentToValidate":
					case "CreateSelectedNonClassifiedDocumentToAccountingStatus":
					case "ChangeDocumentType":
					case "DeleteSelectedDocuments":
					case "SendDocumentsToContamaticaServer":
					case "SendToContamaticaFlow":
					case "SendNonClassifiedDocumentsToSever":
					case "SendNonClassifiedDocumentsToFlow":
					case "CreateSelectedNonClassifiedDocumentAndSetContabilizado":
						break;
					// Scan completion, where the result is the new document's guid. The document
					// is fetched, cached and shown, and it is selected once no import or scan
					// remains pending.
					case "AddUnClassifiedPage":
						{
							string guid_document = e as string;
							m_imported_files--;
							XElement docClasificado = m_classifier_business_rule.GetDocument(guid_document);
							UpdateBoxDataView(m_control_filtro.GetCurrentFilter(), docClasificado);
							CloseImageControl.AddDocument(docClasificado);
							if (m_imported_files == 0)
							{
								CloseImageControl.SelectDocument(DocumentWraper.GetGuid(docClasificado));
							}
						}
						break;
					// File import completion carrying the guids created from one file. Starting
					// from zero, importing 3 files takes the counter 3, 2, 1, 0, and only the last
					// completion selects m_last_document_guid and clears it.
					case "AddUnClassifiedDocument":
						{
							List<string> document_guids = e as List<string>;
							m_imported_files--;
							if (string.IsNullOrEmpty(m_last_document_guid) && document_guids.Count > 0)
							{
								m_last_document_guid = document_guids[0];
							}

							foreach (string documentGuid in document_guids)
							{
								XElement documentToAdd = m_classifier_business_rule.GetDocument(documentGuid);
								UpdateBoxDataView(m_control_filtro.GetCurrentFilter(), documentToAdd);
								CloseImageControl.AddDocument(documentToAdd);
							}

							if (m_imported_files == 0)
							{
								CloseImageControl.SelectDocument(m_last_document_guid);
								m_last_document_guid = string.Empty;
							}
						}
						break;
					// Result of the unclassified fetch started in LoadDocuments. It is stored in
					// the cache under the filter's current type and painted from there; a result
					// that is not a list changes nothing.
					case "LoadDocuments":
						{
							List<XElement> documents_xml;
							DocumentEnums.Type document_type;
							XElement filter_values;

							documents_xml = e as List<XElement>;
							document_type = DocumentTypeSelectedByCombo();
							filter_values = m_control_filtro.GetCurrentFilter();

							if (documents_xml != null)
							{
								m_doc_documentBox.SetDocumentListForDocumentType(filter_values, document_type, documents_xml);
								RenderDocuments(filter_values, document_type);
							}
						}
						break;
					case "PaintDocument":
						{
							List<XElement> document = e as List<XElement>;
							RenderDocuments(document);
						}
						break;
					default:
						close_progress_bar = false;
						break;
				}
			}
			else
			{
				MessageBox.Show(this, error.Message, Multilenguaje.GetString("msgIDClasificadorControl"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			if (close_progress_bar)
			{
				CloseProgressBar();
			}
		}

		/// <summary>
		/// The type comes from the filter control's current filter, not from the stored m_filter.
		/// </summary>
		private DocumentEnums.Type DocumentTypeSelectedByCombo()
		{
			DocumentEnums.Type document_type_selected;
			document_type_selected = DocumentEnums.Type.UNDEFINED_TYPE;
			XElement filter_values;
			filter_values = m_control_filtro.GetCurrentFilter();
			document_type_selected = DocumentTypeSelectedByCombo(filter_values);
			return document_type_selected;
		}

		private static DocumentEnums.Type DocumentTypeSelectedByCombo(XElement filter_values)
		{
			return FiltersHelper.GetFilteredDocumentType(filter_values);
		}

		/// <summary>
		/// Paints from the cache; a null or empty list clears the viewer.
		/// </summary>
		private void RenderDocuments(XElement filtered_data, DocumentEnums.Type document_type)
		{
			List<XElement> document_list;
			document_list = m_doc_documentBox.GetDocuments(filtered_data, document_type);
			if (document_list != null && document_list.Count > 0)
			{
				RenderDocuments(document_list);
			}
			else
			{
				CloseImageControl.Clean();
			}
		}

		private void RemoveDocumentsFromDocumentBox(XElement filtered_data, DocumentEnums.Type document_type, List<string> document_guid_list)
		{
			m_doc_documentBox.DeleteDocuments(filtered_data, document_type, document_guid_list);
		}

		private void UpdateBoxDataView(XElement filtered_data, XElement added_document)
		{
			m_doc_documentBox.AddDocument(filtered_data, added_document);
		}

		private void UpdateBoxDataView(XElement filtered_data, XElement added_document, DocumentEnums.Type type)
		{
			m_doc_documentBox.AddDocument(filtered_data, added_document, type);
		}

		private void UpdateDocumentInBoxDocument(XElement filter_values, XElement xDocument, DocumentEnums.Type eff2type)
		{
			m_doc_documentBox.RefreshElement(filter_values, xDocument, eff2type);
			
		}

		/// <summary>
		/// Works only while active. The reload decision compares with the previous m_filter, so it
		/// must run before m_filter is overwritten; ChangeFilter listeners are told of every
		/// change, whether or not a reload happened.
		/// </summary>
		private void OnFilterChange(object sender, EventArgs e)
		{
			if (m_is_active)
			{
				XElement filter_values = m_control_filtro.GetCurrentFilter();
				
				bool document_to_reload = FilterHasChangedTypeFilter(filter_values, m_filter);

				m_filter = filter_values;

				if (document_to_reload)
				{
					LoadDocuments(filter_values);
				}
				OnChangeFilter(new EventArgs());
			}
		}

		/// <summary>
		/// A reload is skipped only when both filters have the UNCLASSIFIED type. Previous and
		/// current both UNCLASSIFIED gives false; previous and current both of another, equal type
		/// gives true; and any change of type gives true.
		/// </summary>
		private static bool FilterHasChangedTypeFilter(XElement current_filter, XElement previous_filter)
		{

			XElement current_first_periodata = FiltersHelper.GetFirstBoxData(current_filter);

			XElement previous_first_periodata = FiltersHelper.GetFirstBoxData(previous_filter);

			DocumentEnums.Type current_type = getPeriodataTypeFromFilter(current_first_periodata);
			DocumentEnums.Type previous_type = getPeriodataTypeFromFilter(previous_first_periodata);

			bool result = (!(current_type == previous_type) || (previous_type != DocumentEnums.Type.UNCLASSIFIED_TYPE));

			return result;
		}

		/// <summary>
		/// Reads the type attribute of a box data element, ignoring case. A null element or a
		/// missing attribute gives UNDEFINED_TYPE, and a value that is not a type name makes
		/// Enum.Parse throw.
		/// </summary>
		private static DocumentEnums.Type getPeriodataTypeFromFilter(XElement current_filter)
		{

			DocumentEnums.Type type = DocumentEnums.Type.UNDEFINED_TYPE;
			if (current_filter != null)
			{
				XAttribute filter_type_attribute;
				filter_type_attribute = current_filter.Attribute(Constants.TAG_CLASIFICATION_TYPE);
				if (filter_type_attribute != null)
				{
					type = (DocumentEnums.Type)Enum.Parse(typeof(DocumentEnums.Type), filter_type_attribute.Value, true);
				}
			}
			return type;
		}

		private void RefreshDocumentInViewer(XElement document)
		{
			CloseImageControl.RefreshDocument(document);
		}

		private void OnDocumentSelectionChange(object sender, EventArgs e)
		{
			OnDocumentSelectionChange(e);
		}

		/// <summary>
		/// Asks the rule for a fresh copy of the document in the background; the
		/// LoadMultiPageDocument completion puts it into the cache and the viewer.
		/// </summary>
		private void OnDocumentReloadNeeded(object sender, ReloadDocumentdEventArgs e)
		{
			string guid_document = e.guid_document;
			
			m_classifier_business_rule.Invoke(delegate { return m_classifier_business_rule.GetDocument(guid_document); }, "LoadMultiPageDocument");
			BeginProcessEvent(this, Multilenguaje.GetString("msgLoadMultiPageDocument"));
		}
		
		/// <summary>
		/// Completions can be raised off the UI thread. Invoke then runs OnProcessFinish on the
		/// control's thread and waits for it; otherwise OnProcessFinish is called directly. Both
		/// paths pass result, id and error, in that order.
		/// </summary>
		private void ExecuteEvent(AsyncInvokerEventArgs e)
		{
			if (InvokeRequired)
			{
				MethodInvoker loadDocumentsCallBack = delegate
				                                   {
				                                   	OnProcessFinish(e.Result, e.InvokeId, e.Error);
				                                   };
				Invoke(loadDocumentsCallBack);
			}
			else
			{
				OnProcessFinish(e.Result, e.InvokeId, e.Error);
			}
			
		}

		/// <summary>
		/// Moves the listed entries from old_type to new_type in the cache; an empty list does
		/// nothing.
		/// </summary>
		private void UpdateDocumentInBoxDocument(XElement filteredData, List<string> guids, DocumentEnums.Type old_type, DocumentEnums.Type new_type)
		{
			if (guids.Count > 0)
			{
				m_doc_documentBox.ChangeType(filteredData, old_type, new_type, guids);
			}
		}

		#region Eventos

		// Oculta siempre el menú contextual de navegación del combo
		private void ComboContextMenu_ShowContextMenu(object sender, EventArgs e)
		{
			// The direct cast throws InvalidCastException if the event data is of any other type.
			ShowContextMenuEventArgs ctx = (ShowContextMenuEventArgs)e;
			ctx.context_menu_data.show = false;
		}

		#endregion Eventos

		#region Ayudantes

		/// <summary>
		/// Both progress helpers raise their event only when a handler is subscribed.
		/// </summary>
		public void CloseProgressBar()
		{
			if (EndProcessEvent != null)
			{
				this.EndProcessEvent(this);
			}
		}

		public void ShowProgressBar(string title)
		{
			if (BeginProcessEvent != null)
			{
				BeginProcessEvent(this, title);
			}
		}

		#endregion Ayudantes

		#region Código generado por el Diseñador de componentes
		/// <summary> 
		/// Método necesario para admitir el Diseñador. No se puede modificar 
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClasificadorControl));
			this.collapsableSplitter2 = new CollapsableSplitter();
			this.m_control_filtro = new ClassifierFilter();
			this.collapsablePanel1 = new CollapsablePanel();
			this.CloseImageControl = new Controls.xVisor();
			this.panelContent.SuspendLayout();
			((System.Windows.Forms.SplitContainer)(this.collapsableSplitter2)).Panel1.SuspendLayout();
			((System.Windows.Forms.SplitContainer)(this.collapsableSplitter2)).Panel2.SuspendLayout();
			this.collapsableSplitter2.SuspendLayout();
			this.collapsablePanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.collapsableSplitter2);
			this.panelContent.Size = new System.Drawing.Size(1200, 674);
			// 
			// collapsableSplitter2
			// 
			this.collapsableSplitter2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.collapsableSplitter2.Location = new System.Drawing.Point(0, 0);
			this.collapsableSplitter2.Name = "collapsableSplitter2";
			// 
			// collapsableSplitter2.Panel1
			// 
			this.collapsableSplitter2.Panel1.Controls.Add(this.m_control_filtro);
			// 
			// collapsableSplitter2.Panel2
			// 
			this.collapsableSplitter2.Panel2.Controls.Add(this.collapsablePanel1);
			this.collapsableSplitter2.Size = new System.Drawing.Size(1200, 674);
			this.collapsableSplitter2.SplitterDistance = 260;
			this.collapsableSplitter2.SplitterWidth = 3;
			this.collapsableSplitter2.TabIndex = 2;
			// 
			// m_control_filtro
			// 
			this.m_control_filtro.AllowMainNodesSelection = true;
			this.m_control_filtro.AllowMultiselect = true;
			this.m_control_filtro.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
			this.m_control_filtro.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_control_filtro.Location = new System.Drawing.Point(0, 0);
			this.m_control_filtro.Name = "m_control_filtro";
			this.m_control_filtro.Size = new System.Drawing.Size(260, 674);
			this.m_control_filtro.TabIndex = 0;
			// 
			// collapsablePanel1
			// 
			this.collapsablePanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
			this.collapsablePanel1.Controls.Add(this.CloseImageControl);
			this.collapsablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.collapsablePanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.collapsablePanel1.Location = new System.Drawing.Point(0, 0);
			this.collapsablePanel1.Name = "collapsablePanel1";
			this.collapsablePanel1.Size = new System.Drawing.Size(633, 674);
			this.collapsablePanel1.TabIndex = 4;
			// 
			// CloseImageControl
			// 
			this.CloseImageControl.ActiveDocument = null;
			this.CloseImageControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
			this.CloseImageControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CloseImageControl.Location = new System.Drawing.Point(0, 0);
			this.CloseImageControl.Name = "CloseImageControl";
			this.CloseImageControl.Size = new System.Drawing.Size(633, 674);
			this.CloseImageControl.TabIndex = 5;
			// 
			// ClasificadorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ClasificadorControl";
			this.Size = new System.Drawing.Size(1200, 700);
			this.panelContent.ResumeLayout(false);
			((System.Windows.Forms.SplitContainer)(this.collapsableSplitter2)).Panel1.ResumeLayout(false);
			((System.Windows.Forms.SplitContainer)(this.collapsableSplitter2)).Panel2.ResumeLayout(false);
			this.collapsableSplitter2.ResumeLayout(false);
			this.collapsablePanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

using System;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Panel modes that an ICollpasablePanel can be given through SetMode.
    /// </summary>
    public enum CollapsablePanelMode
    {
        nocollapsable,
        collapsable,
        simplepanel,
        Collapsed
    }
    /// <summary>
    /// Interfaz obligatoria para el tratamiento de paneles colapsables y controles parecidos.
    /// </summary>
    public interface ICollpasablePanel
    {
        /// <summary>
        /// Establecer título asociado al panel.
        /// </summary>
        /// <param name="title">título a establecer.</param>
        void SetTitle(string title);


        /// <summary>
        /// Obtener título asociado al panel.
        /// </summary>
        /// <returns>Título del panel</returns>
        string GetTitle();


        /// <summary>
        /// Establece el tipo de panel, este método se debería utilizar tras la creación del panel y tras añadido formalmente a la interfaz.
        /// </summary>
        /// <param name="mode">Sólo se puede cambiar en los estados cuando mayoritariamente es collapsed... Restore o collapse</param>
        void SetMode(CollapsablePanelMode mode);


        /// <summary>
        /// Restaurar el tamaño inicial del panel.
        /// </summary>
        /// <returns>true si ha minimizado.</returns>
        bool RestorePanel();


        /// <summary>
        /// Minimizar el tamaño del panel al máximo posible.
        /// </summary>
        /// <returns>false, si el panel está a tamaño mínimo...</returns>
        bool MinimizePanel();


        /// <summary>
        /// Evento lanzado tras iniciar la minimización del tamaño del panel.
        /// </summary>
        event EventHandler PanelMinimizing;


        /// <summary>
        /// Evento lanzado tras  minimización del tamaño del panel...
        /// </summary>
        event EventHandler PanelMinimized;


        /// <summary>
        /// evento lanzado tras restauración del panel...
        /// </summary>
        event EventHandler PanelRestored;
    }

    /// <summary>
    /// Container that takes ownership of collapsible panels added to it.
    /// </summary>
    public interface ICollpasablePanelContainer
    {

        void AddCollapsablePanel(ICollpasablePanel panel);
    }
    /// <summary>
    /// Splitter that raises collapse and restore events and can hold collapsible panels and other
    /// splitters, so splitters can be nested.
    /// </summary>
    public interface ICollapsableSplitter
    {
        /// <summary>
        /// Evento al haber collapsado el Splitter
        /// </summary>
        event EventHandler SplitterCollapsed;
        

        /// <summary>
        /// Evento al haber restaurado el Splitter
        /// </summary>
        event EventHandler SplitterRestored;

        void AddCollapsablePanel(ICollpasablePanel panel);

        void AddCollapsableSplitter(ICollapsableSplitter splitter);
    }
}

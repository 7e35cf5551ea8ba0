namespace Elredor.Common.Controls
{
    /// <summary>
    /// Interfaz de acceso y gestión a los controles y usercontrols que componen
    /// parte de las aplicaciones.
    /// 
    /// Las aplicaciones formadas por tabs disponen de los métodos necesarios para
    /// la gestión de las peticiones de las siguientes operaciones dependiendo de la
    /// operación solicitada:
    /// - Eliminar una pestaña 
    /// - Imprimir la pestaña
    /// - Exportar a Excel
    /// - Actualizar
    /// 
    /// Las pestañas que no definan alguno de los métodos
    /// de la interfaz formarán parte de la misma con
    /// funcionalidad reducida.
    /// </summary>
    public interface INavegable
    {
        /// <summary>
        /// Texto a mostrar del tab
        /// </summary>
        /// <returns></returns>
        string GetTitleBar();

        /// <summary>
        /// Actualiza los datos de la pestaña.
        /// Devuelve true si pudo refrescar
        /// </summary>
        bool RefreshData();

        /// <summary>
        /// Segun la Pestaña, es posible tener varias instancias,
        /// de modo que se abran varias del mismo fichero...
        /// </summary>
        /// <returns></returns>
        bool CanHaveMultipleInstances();


        /// <summary>
        /// Segun el tipo de pestaña y el estado puede ocurrir que no se pueda cerrar...
        /// </summary>
        /// <returns></returns>
        bool CanCloseNow();

        /// <summary>
        /// Señalar si está activo o no
        /// </summary>
        /// <param name="is_active"></param>
        void SetActive(bool is_active);
    }
}

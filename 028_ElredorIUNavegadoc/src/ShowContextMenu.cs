/*
 * Carries a context-menu request through an event: the FlexGrid node, free user data, the C1 menu
 * and a flag saying whether to show it.
 */
using System;
using C1.Win.C1FlexGrid;
using C1.Win.C1Command;

namespace Elredor.IUNavegadoc
{
   public class ShowContextMenu
   {
      #region MEMBERS

      public Node current_node;
      public System.Object user_data;
      public C1ContextMenu context_menu;
      public Boolean show;

      #endregion

   }

   public class ShowContextMenuEventArgs : EventArgs
   {

      #region MEMBERS

      public ShowContextMenu context_menu_data = new ShowContextMenu();
      
      #endregion

   }
}

using System;
using System.Collections.Generic;
using Elredor.DocumentRepository.Interfaces;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
  // Estructura usada en el resolutor de consultas
  // Los search tokens son una serie de valores encontrados a
  // partir de buscar en las palabras claves
  internal struct SearchTokenValue
  {
    /// <summary>
    /// search_value holds the typed value, such as a double or a DateTime, and token_value holds
    /// the raw token, including any quotes.
    /// </summary>
    internal Object search_value;
    internal Object token_value;

    internal SearchTokenValue( Object value, Object token_value )
    {
      search_value = value;
      this.token_value = token_value;
    }
  }

  /// <summary>
  /// Groups search tokens by inferred type and keeps their order within each type. It always
  /// returns true.
  /// </summary>
  class SearchTokens : Dictionary<Common.ValueType, List<SearchTokenValue>>
  {
    public Boolean AddSearchToken( Common.ValueType type, Object value, Object search_token )
    {
      SearchTokenValue search_value = new SearchTokenValue( value, search_token );
      if ( ContainsKey( type ) )
      {
        this[type].Add( search_value );
      }
      else
      {
        List<SearchTokenValue> list = new List<SearchTokenValue>();
        list.Add( search_value );
        Add( type, list );
      }

      return true;
    }
  }
}

/*
 * Reads a query expressed as XML. Accessors return its ResultSet, Fields, Filter, Order, GROUP,
 * Domain and Limits sections, or null when a section is absent. Classifier methods map expression
 * elements and Exp type attributes to enums, throwing NotImplementedException for unknown names.
 * SplitSearchString breaks free-text search input into tokens, infers each token's value type
 * through InferTypeFromValue and groups the tokens by type in a SearchTokens dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Linq;
  using System.Xml.XPath;
  using System.Text.RegularExpressions;

  class QueryHelper
  {
    private XElement query;

    internal QueryHelper( XElement query )
    {
      this.query = query;
    }

    internal ResultType GetResultType()
    {
      // Without a ResultSet the query returns index rows. With one, its type attribute must be
      // present and is matched case-insensitively against document and index.
      ResultType result_type = ResultType.Index;

      XElement result_set = query.Element( "ResultSet" );
      if ( result_set != null )
      {
        String result_type_value = query.Element( "ResultSet" ).Attribute( "type" ).Value;
        switch ( result_type_value.ToLower() )
        {
          case "document":
            result_type = ResultType.Document;
            break;

          case "index":
            result_type = ResultType.Index;
            break;

          default:
            throw new NotImplementedException( String.Format( "Result type {0} not supported", result_type_value ) );
        }
      }

      return result_type;
    }

    internal XElement GetOrderByFieldsList()
    {
      return query.Element( "Order" );
    }

    internal XElement GetSelectFieldsList()
    {
      return query.Element( "Fields" );
    }

    internal XElement GetFilterExp()
    {
      return query.Element( "Filter" );
    }

    internal XElement GetGroupByFieldsList()
    {
      return query.Element( "GROUP" );
    }

    internal XElement GetSearchExpresion()
    {
      // Finds the first Exp at any depth whose type is exactly SEARCH. This XPath test is
      // case-sensitive, whereas GetOperatorType accepts any casing.
      return query.XPathSelectElement( "descendant::Exp[@type='SEARCH']" );
    }

    internal XElement GetDomainValues()
    {
      return query.Element( "Domain" );
    }

    internal XElement GetLimitValues()
    {
      return query.Element( "Limits" );
    }

    internal enum ExpresionType { Unknown, Operator, Index, DocumentId, DocumentType, Value };
    internal ExpresionType GetExpresionType( XElement expresion )
    {
      ExpresionType resultado = ExpresionType.Unknown;

      String expresion_type = expresion.Name.LocalName;
      // Expressions are classified by element name, case-insensitively, so Exp, exp and EXP all
      // count as operators.
      switch ( expresion_type.ToLower() )
      {
        case "exp":
          resultado = ExpresionType.Operator;
          break;

        case "index":
          resultado = ExpresionType.Index;
          break;

        case "id":
          resultado = ExpresionType.DocumentId;
          break;

        case "type":
          resultado = ExpresionType.DocumentType;
          break;

        case "value":
          resultado = ExpresionType.Value;
          break;

        default:
          throw new NotImplementedException( String.Format( "Expression type {0} not supported.", expresion_type ) );
      }

      return resultado;
    }

    internal enum OperatorType { Group, OR, AND, Equal, NotEqual, Greater, Lesser, Like, Search }
    internal OperatorType GetOperatorType( XElement expresion )
    {
      OperatorType result = OperatorType.Group;

      String expresion_type = expresion.Name.LocalName;
      if ( expresion_type.ToLower() == "exp" )
      {
        XAttribute operator_type_element = expresion.Attribute( "type" );
        // An Exp with no type attribute is treated as a grouping node.
        if ( operator_type_element == null )
        {
          return result;
        }
        String operator_type = operator_type_element.Value;
        switch ( operator_type.ToLower() )
        {
          case "or":
            result = OperatorType.OR;
            break;

          case "and":
            result = OperatorType.AND;
            break;

          case "equal":
            result = OperatorType.Equal;
            break;

          case "notequal":
            result = OperatorType.NotEqual;
            break;

          case "greater":
            result = OperatorType.Greater;
            break;

          case "lesser":
            result = OperatorType.Lesser;
            break;

          case "like":
            result = OperatorType.Like;
            break;

          case "search":
            result = OperatorType.Search;
            break;

          default:
            throw new NotImplementedException( String.Format( "Operator of type {0} not supported.", operator_type ) );
        }
      }
      else
      {
        // Only Exp elements carry operators; passing an Index, ID, Type or Value element throws.
        throw new NotImplementedException( String.Format( "Operator for expression type {0} not supported.", expresion_type ) );
      }

      return result;
    }

    internal enum ResultType { Document, Index}

    internal SearchTokens SplitSearchString( String filter_string )
    {
      SearchTokens result = new SearchTokens();

      // A token is either a run of characters that are neither whitespace nor quotes, or a whole
      // double- or single-quoted span including its quotes. Example: hello "big world" 3.5 gives
      // hello, "big world" and 3.5.
      MatchCollection col = Regex.Matches( filter_string, @"[^\s""']+|(""[^""]*"")|('[^']*')" );

      foreach ( Match m in col )
      {
        String search_token = m.Value;
        Object value = null;
        Common.ValueType type = InferTypeFromValue( search_token, out value );

        // Both the typed value and the raw token text are kept, so a quoted token keeps its quotes
        // in the raw form.
        result.AddSearchToken( type, value, search_token );
      }

      return result;
    }

    // Añade un token de busqueda a uno de los diccionarios de tokens
    private void AddSearchTokenToDictionary( Dictionary<Common.ValueType, List<Object>> typed_search_tokens, Common.ValueType type, Object value )
    {
      if ( typed_search_tokens.ContainsKey( type ) )
      {
        typed_search_tokens[type].Add( value );
      }
      else
      {
        List<Object> list = new List<Object>();
        list.Add( value );
        typed_search_tokens.Add( type, list );
      }
    }

    // Deducimos el tipo de token a partir de los entrecomillados (string), etc.
    // .0   : Number
    // dd/MM/yyyy: Date
    // dd-MM-yyyy: Date
    // else : String
    internal Common.ValueType InferTypeFromValue( String search_token, out Object value )
    {
      Common.ValueType value_type = Common.ValueType.Unknown;
      value = null;

      // Matching quotes at both ends mark a string, and they are stripped, so 'abc' becomes abc.
      if ( search_token.EndsWith( "\"" ) && search_token.StartsWith( "\"" ) ||
          search_token.EndsWith( "\'" ) && search_token.StartsWith( "\'" ) )
      {
        value_type = Common.ValueType.String;
        value = search_token.Substring( 1, search_token.Length - 2 );
      }
      else
      {
        // Define any required variables.
        Double double_value = Double.NaN;
        // Accepts an unsigned number with no leading zero (except 0 itself), optionally followed
        // by '.' or ',' and digits: 12, 0.5, 12,5 and 5. match, while -5, 012 and 1e3 do not.
        Regex regex = new Regex( "^(([1-9]{1}[0-9]*)|[0]{1})([\\.\\,][0-9]*)?$" );
        if ( regex.IsMatch( search_token ) )
        {
          // A dot with no comma is parsed with the invariant culture, so 12.5 gives 12.5 whatever
          // the locale. Anything else, such as 12 or 12,5, is parsed with the current culture.
          if ( search_token.IndexOf( '.' ) > 0 &&
            search_token.IndexOf( ',' ) < 0 &&
            Double.TryParse( search_token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double_value ) )
          {
            value_type = Common.ValueType.Number;
            value = double_value;
          }
          else if ( Double.TryParse( search_token, out double_value ) )
          {
            value_type = Common.ValueType.Number;
            value = double_value;
          }
        }

        // Tokens that are not numbers, or whose culture-based parse failed, are tried as dates
        // with the current culture's DateTime.TryParse.
        if ( value == null )
        {
          DateTime datetime_value = DateTime.MinValue;
          // DateTime recognized format
          if ( DateTime.TryParse( search_token, out datetime_value ) )
          {
            value_type = Common.ValueType.Date;
            value = datetime_value;
          }
          else
          {
            // Si no conocermos el tipo de valor el en caso de validación como una String
            value_type = Common.ValueType.String;
            // Anything left is kept as the token text and typed String, so the method never
            // returns Unknown.
            value = search_token;
          }
        }
      }

      return value_type;
    }
  }
}

/*
 * Holds a product code and a product GUID that can be attached, more than once, to a class or an
 * assembly and read back through two read-only properties.
 */
using System; 

namespace C1.Util.Licensing 
{ 
    /// <summary>
    /// Inherited=false means a derived class does not report the attribute placed on its base
    /// class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class|AttributeTargets.Assembly, AllowMultiple=true, Inherited=false)]
    internal class C1ProductInfoAttribute: Attribute 
    { 
        private string _productCode; 
        private string _productGUID; 
 
        public C1ProductInfoAttribute(string productCode, string productGUID) 
        { 
            _productCode = productCode; 
            _productGUID = productGUID; 
        } 
        
        public string ProductCode 
        { 
            get 
            { 
                return _productCode; 
            } 
        } 
 
        public string ProductGUID 
        { 
            get 
            { 
                return _productGUID; 
            } 
        } 
    } 
}

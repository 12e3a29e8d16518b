namespace Rendatro.Communication.Localization
{
    /// <summary>
    /// Returns the localized text of an attribute's value (see AttributeLocalizer).
    /// </summary>
    public delegate string GetLocalizedStringDelegate(System.Attribute attr, string value);

    /// <summary>
    /// Attribute localizer
    /// </summary>
    /// <example>
    /// Example
    /// using System;
    /// using System.Collections.Generic;
    /// using System.ComponentModel;
    /// using System.Linq;
    /// using System.Text;
    /// 
    /// using Rendatro.Modbus.Common;
    /// using Rendatro.Modbus.Common.ModbusMessage;
    /// using Rendatro.Modbus.Common.ModbusMessage.Requests;
    /// using Rendatro.Modbus.Common.ModbusMessage.Responses;
    /// using Rendatro.Modbus.Common.Serial;
    /// using Rendatro.Modbus.Localization;
    /// 
    /// using System.Globalization;
    /// using System.Resources;
    /// 
    /// 
    /// namespace ConsoleApplication1
    /// {
    ///     class Program
    ///     {
    ///         static void Main(string[] args)
    ///         {
    ///             AttributeLocalizer.Localize = new GetLocalizedStringDelegate(GetLocalizedString);
    /// 
    ///             Request _req = new Request();
    ///             _req.SlaveID = 11;
    ///             _req.FunctionCode = FunctionCode.ReadHoldingRegisters;
    ///             _req.Data = new ReadHoldingRegistersRequestData(1, 12);
    /// 
    ///             string s = _req.Properties[0].DisplayName;
    /// 
    ///         }
    ///         
    ///         /// <summary>
    ///         /// Get localized message
    ///         /// </summary>
    ///         /// <param name="attr"></param>
    ///         /// <param name="value"></param>
    ///         /// <returns></returns>
    ///         static string GetLocalizedString( Attribute attr, string value)
    ///         {
    ///             ResourceManager rm;
    ///             rm = new ResourceManager("Rendatro.Modbus.Resources.Strings", typeof(Rendatro.Modbus.Common.ModbusMessage.Request).Assembly);
    /// 
    ///             var resName = value;
    ///             string localizedValue = value;
    /// 
    ///             if (attr is DescriptionEx)
    ///             {
    ///                 localizedValue = rm.GetString("Description." + resName);
    ///             }
    /// 
    ///             if (attr is DisplayNameEx)         
    ///             {
    ///                 localizedValue = rm.GetString("DisplayName." + resName);                
    ///             }
    /// 
    ///             if (attr is CategoryEx)       
    ///             {
    ///                 localizedValue = rm.GetString("Category." + resName);                
    ///             }
    /// 
    ///             return localizedValue;
    ///         }
    /// 
    ///     }
    ///}
    /// </example>
    public class AttributeLocalizer
    {
        /// <summary>
        /// Invokes localization
        /// </summary>
        public static GetLocalizedStringDelegate Localize;

        /// <summary>
        /// Installs a pass-through so that Localize has a handler before any attribute reads it.
        /// Setting Localize to null makes those reads throw.
        /// </summary>
        static AttributeLocalizer()
        {
            Localize = GetDefaultLocalizedString;
        }

        /// <summary>
        /// Returns value unchanged, so attributes show their literal text until a handler is
        /// assigned.
        /// </summary>
        public static string GetDefaultLocalizedString(System.Attribute attr, string value)
        {
            return value;
        }
    }
}

/*
 * Swaps AttributeLocalizer.Localize for a delegate that prefixes each string with the attribute
 * type name, and checks that the EthernetPort display name, description and category pass through
 * it as resource keys.
 */
using System.ComponentModel;
using Rendatro.Communication;
using Rendatro.Communication.Localization;
using Xunit;

namespace Communication.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void DelegateLocalizesCategoryNameAndDescription()
        {
            AttributeLocalizer.Localize = (attr, value) => attr.GetType().Name + ":" + value;
            try
            {
                var p = TypeDescriptor.GetProperties(typeof(ConnectionStringBuilder))["EthernetPort"];
                Assert.Equal("DisplayNameEx:Attr.DisplayName.EthernetPort", p.DisplayName);
                Assert.Equal("DescriptionEx:Attr.Description.EthernetPort", p.Description);
                Assert.Equal("CategoryEx:Attr.Category.TCP", p.Category);
            }
            finally
            {
                // Localize is static, so the default is restored even when an assertion fails,
                // leaving other tests unaffected.
                AttributeLocalizer.Localize = AttributeLocalizer.GetDefaultLocalizedString;
            }
        }
    }
}

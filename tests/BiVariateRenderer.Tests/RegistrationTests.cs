/*
 * Checks that the COM register function of each of four classes adds the class's registry key to
 * its component category set, and that its unregister function removes the key again. Call finds
 * the static non-public method marked with the given attribute and invokes it with the type, as
 * COM registration does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using Xunit;

namespace BiVariateRenderer.Tests
{
    public class RegistrationTests
    {
        private static void Call<TAttribute>(Type type)
        {
            // Single throws when a class has no method with the attribute or has more than one, so
            // a missing or duplicated hook also fails the test.
            type.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .Single(method => method.IsDefined(typeof(TAttribute))).Invoke(null, new object[] { type });
        }

        [Fact]
        public void EachClassRegistersItsKeyInItsCategories()
        {
            var categories = new Dictionary<Type, HashSet<string>[]>
            {
                { typeof(BiVariateLegendItem), new[] { LegendItems.Keys } },
                { typeof(BVLegendItemCommand), new[] { MxCommands.Keys } },
                { typeof(BiVariateLegendItemPropertyPage), new[] { LegendItemPropSheets.Keys } },
                { typeof(BivariateRendererPropertyPage), new[] { RendererPropertyPages.Keys } },
            };
            foreach (var entry in categories)
            {
                string key = "HKEY_CLASSES_ROOT\\CLSID\\{" + entry.Key.GUID + "}";
                Call<ComRegisterFunctionAttribute>(entry.Key);
                Assert.All(entry.Value, keys => Assert.Contains(key, keys));
                // Only the legend item class may appear in the legend item category, and no other
                // class may land there.
                Assert.Equal(entry.Key == typeof(BiVariateLegendItem), LegendItems.Keys.Contains(key));
                Call<ComUnregisterFunctionAttribute>(entry.Key);
                Assert.All(entry.Value, keys => Assert.DoesNotContain(key, keys));
            }
        }
    }
}

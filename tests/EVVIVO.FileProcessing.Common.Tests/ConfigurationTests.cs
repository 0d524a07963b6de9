/*
 * Checks the configuration helpers: a ConfigurationBuilder defines typed settings with defaults
 * and turns them into a ParameterList of default values, and a ParameterList can be overridden by
 * another list and deep-copied.
 */
using System;
using System.Linq;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using Xunit;

namespace EVVIVO.FileProcessing.Common.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// A local enum whose member names become the values of the enum setting.
        /// </summary>
        private enum Compression { LZW, None }

        [Fact]
        public void DefinitionYieldsItsDefaultsAsAParameterList()
        {
            var builder = new ConfigurationBuilder();
            builder.AddStringConfigSetting("TempDirectory").WithDefaultValue("/tmp");
            builder.AddBoolConfigSetting("Condense").WithDefaultValue(true);
            builder.AddIntegerConfigSetting("DPI").WithDefaultValue(300);
            // An enum default is given as the member name and is read back from the list as a
            // string parameter.
            builder.AddEnumConfigSetting<Compression>("Compression").WithDefaultValue(Compression.LZW.ToString());

            var defaults = builder.BuildConfigDefinition().BuildDefaultValues();

            Assert.Equal("/tmp", defaults.GetStringParameterValue("TempDirectory"));
            Assert.Equal("LZW", defaults.GetStringParameterValue("Compression"));
            Assert.True(defaults.GetBooleanParameterValue("Condense"));
            Assert.Equal(300, defaults.GetIntegerParameterValue("DPI"));
            // For a name that was never defined, Contains gives false while Get throws
            // InvalidOperationException.
            Assert.False(defaults.ContainsIntegerParameterValue("Width"));
            Assert.Throws<InvalidOperationException>(() => defaults.GetIntegerParameterValue("Width"));
        }

        [Fact]
        public void OverridesReplaceValuesAndCopiesStayApart()
        {
            var list = new ParameterList();
            list.SetIntegerParameter("DPI", 300);
            list.SetArrayParameter("Pages", new[] { "1", "2" });
            // Copied before the override so the copy keeps the values as they were.
            var copy = list.DeepCopy();

            var given = new ParameterList();
            given.SetIntegerParameter("DPI", 200);
            given.SetBooleanParameter("Condense", false);
            // The override replaces DPI in place, leaving one integer parameter, and adds
            // Condense, which the list did not have before.
            list.OverrideParameters(given);

            Assert.Equal(200, list.GetIntegerParameterValue("DPI"));
            Assert.Single(list.IntegerParameters);
            Assert.False(list.GetBooleanParameterValue("Condense"));
            Assert.Equal(300, copy.GetIntegerParameterValue("DPI"));
            // Changing an element of the list's array leaves the copy's array unchanged, so
            // DeepCopy copies the arrays too.
            list.StringArrayParameters.Single().Value[0] = "9";
            Assert.Equal("1", copy.StringArrayParameters.Single().Value[0]);
        }
    }
}

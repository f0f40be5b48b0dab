/*
 * Checks the device module's string resources by reflection over its designer Resources class, and
 * also checks one string of RegistrationNoticeForm. The first test fails on any empty resource.
 * The second makes sure that the status texts the code compares, case-insensitively, never
 * collide, and that none of them contains the "upgraded to" text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Fenvalor.Application.RWAdmin.Modules.RWDevice;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The device module's strings: the resources its designer class and its notice form read.
    /// </summary>
    public class DeviceModuleResourcesTests
    {
        /// <summary>
        /// Passing true makes GetType throw at once if the class is not found, instead of returning
        /// null and failing later.
        /// </summary>
        private static readonly Type ResourcesType = typeof(DevicePassWordService).Assembly
            .GetType("Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties.Resources", true);

        private static string Text(string property)
        {
            // The designer properties are internal and static, so non-public binding flags are
            // needed, and GetValue takes null for the instance.
            return (string)ResourcesType.GetProperty(property, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void EveryDesignerKeyAndTheRegistrationNoticeHaveText()
        {
            // The names of all null or empty string properties are collected, so a failure lists
            // every one of them.
            var empty = ResourcesType.GetProperties(BindingFlags.NonPublic | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty(Text(p.Name)))
                .Select(p => p.Name).ToList();
            Assert.Empty(empty);
            Assert.False(string.IsNullOrEmpty(new ComponentResourceManager(typeof(RegistrationNoticeForm)).GetString("textBox1.Text")));
        }

        [Fact]
        public void StatusTextsTheCodeComparesAreDistinct()
        {
            string[] statuses = { "OperationFailed", "OperationSucess", "OperationCancelled", "OperationInProgress", "DeviceReady",
                "DeviceStatusFailed", "DeviceStatusSkipped", "Abandoned", "Retrying", "Ignoring", "Rebooting", "DeviceStatusInProgress",
                "DeviceStatusLookingForLife", "DeviceStatusReadyToUpgrade", "DeviceIsUpgradeRoot", "DeviceStatusUpgradedSuccessfully",
                "DeviceStatusFoundToBeAlive", "DeviceStatusReadyToUpdate", "DeviceStatusUpdatedSuccessfully" };
            // Compared ignoring case; "upgraded to" is found with Contains, so no other status may hold it.
            Assert.Equal(statuses.Length, statuses.Select(s => Text(s).ToLowerInvariant()).Distinct().Count());
            Assert.DoesNotContain(statuses, s => Text(s).Contains(Text("DeviceStatusUpgradedTo")));
        }
    }
}

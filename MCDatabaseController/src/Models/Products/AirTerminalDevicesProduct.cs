using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// An air terminal device (supply, extract, outdoor or exhaust). Its installation directions
    /// are two-letter codes (CU ceiling up, FD ceiling down, WB wall) joined by commas in the
    /// InstallationDef attribute, such as "CU,FD".
    /// </summary>
    public class AirTerminalDevicesProduct : GeneralVentilationProduct
    {
        /// <summary>
        /// The number of installation directions set; <see cref="ResolveInstallationPoints"/>
        /// counts them again from the attribute.
        /// </summary>
        public int InstallationPointCount { get; private set; }

        /// <summary>
        /// Adds the installation direction to InstallationDef.
        /// </summary>
        public void AddInstallation(string installation)
        {
            List<string> installations = Installations();
            if (!installations.Contains(installation))
            {
                installations.Add(installation);
                WriteInstallations(installations);
            }
        }

        /// <summary>
        /// Removes the installation direction from InstallationDef.
        /// </summary>
        public void RemoveInstallation(string installation)
        {
            List<string> installations = Installations();
            if (installations.Remove(installation))
            {
                WriteInstallations(installations);
            }
        }

        /// <summary>
        /// Counts the installation directions of InstallationDef again, after its value has been
        /// replaced (by a read or an undo).
        /// </summary>
        public void ResolveInstallationPoints()
        {
            InstallationPointCount = Installations().Count;
        }

        public override void ProductUpdateAfterRead(uint classId, QbaseHandlers.QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            ResolveInstallationPoints();
        }

        private List<string> Installations()
        {
            string installationDef = GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.InstallationDef }));
            return (installationDef ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(code => code.Trim())
                .Distinct()
                .ToList();
        }

        private void WriteInstallations(List<string> installations)
        {
            SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.InstallationDef }), string.Join(",", installations));
            InstallationPointCount = installations.Count;
        }
    }
}

/*
 * Extends FanProduct for tests with two extra attribute ids, 30001 and 30002, a renamed element
 * for the main manufacturer, and extra fill and validation rules. The attribute lists and the
 * id-to-element-name map are built once per process from the base class's versions, cached in
 * static fields under locks, and then shared by every instance. Fill renames the manufacturer
 * element to match the overridden map entry, runs the base fill, then sets the test attributes
 * under the names Validate later looks up. The public Get... and ..._public methods expose
 * protected base members to tests.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;


namespace MCDatabaseControllerTest.Models.Products
{
    public class DerivedFanProduct : FanProduct
    {
        /// <summary>
        /// Lazily built caches read by InitAIDToElemNames; unlike the three below they are built
        /// without a lock.
        /// </summary>
        private static Dictionary<short, string> additionalAIDToElemNames_m;
        private static Dictionary<short, string> overrideAIDToElemNames_m;
        /// <summary>
        /// Each static cache has its own lock object, so building one list never waits on another.
        /// </summary>
        private static readonly object MandatoryAttributes_static_lock = new object();
        private static List<short> mandatoryAttributes_static = null;
        private static readonly object MandatoryAttributesWithSpecialValidation_static_lock = new object();
        private static List<short> mandatoryAttributesWithSpecialValidation_static = null;
        private static readonly object AIDToElemNames_static_lock = new object();
        private static Dictionary<short, string> aidToElemNames_static = null;

        #region Properties

        public static Dictionary<short, string> AdditionalAIDToElemNames
        {
            get
            {
                // Ids 30001 and 30002 must not already be keys in the base map, because
                // InitAIDToElemNames adds them with Dictionary.Add, which throws on a duplicate
                // key.
                if (additionalAIDToElemNames_m == null)
                {
                    // Make an additional list of attribute ids and element names
                    additionalAIDToElemNames_m = new Dictionary<short, string>();
                    additionalAIDToElemNames_m.Add(30001, "TEST_INT");
                    additionalAIDToElemNames_m.Add(30002, "TEST_STRING");
                }
                return additionalAIDToElemNames_m;
            }
        }

        public static Dictionary<short, string> OverrideAIDToElemNames
        {
            get
            {
                if (overrideAIDToElemNames_m == null)
                {
                    // Make a list of overridden attribute ids and element names
                    overrideAIDToElemNames_m = new Dictionary<short, string>();
                    // Fill renames the "manufacturer" element of the input XML to this same name.
                    overrideAIDToElemNames_m.Add((short)QbaseInternalAttributeID.ProductMainmanufacturer, "manufacturerOVERRIDEN");
                }
                return overrideAIDToElemNames_m;
            }
        }

        #endregion


        protected override List<short> MandatoryAttributes
        {
            get
            {
                lock (MandatoryAttributes_static_lock)
                {
                    if (mandatoryAttributes_static == null)
                    {
                        // The base list is copied rather than extended in place, and it is read
                        // only on the first access in the process; later changes to it are not
                        // reflected here.
                        mandatoryAttributes_static = new List<short>(base.MandatoryAttributes);
                        mandatoryAttributes_static.AddRange(new short[] { 30001 /* TEST_INT */ });
                    }
                }
                return mandatoryAttributes_static;
            }
        }

        protected override List<short> MandatoryAttributesWithSpecialValidation
        {
            get
            {
                lock (MandatoryAttributesWithSpecialValidation_static_lock)
                {
                    if (mandatoryAttributesWithSpecialValidation_static == null)
                    {
                        mandatoryAttributesWithSpecialValidation_static = new List<short>(base.MandatoryAttributesWithSpecialValidation);
                        mandatoryAttributesWithSpecialValidation_static.AddRange(new short[] { 30001 /* TEST_INT */ ,
                        });

                        // Check for any double entries in list (this may cause problems)
                        if (mandatoryAttributesWithSpecialValidation_static.Exists(item => mandatoryAttributesWithSpecialValidation_static.FindIndex(pred => pred == item) != mandatoryAttributesWithSpecialValidation_static.FindLastIndex(pred => pred == item)))
                        {
                            // An item that appears more than once has a first index different from
                            // its last; for [5, 30001, 30001] the value 30001 gives 1 and 2, so
                            // this throws. That is the case whenever the base list already
                            // contains 30001.
                            throw new System.Exception("There is a duplicate in mandatoryAttributesWithSpecialValidation_static list!");
                        }
                    }
                }
                return mandatoryAttributesWithSpecialValidation_static;
            }
        }

        protected override Dictionary<short, string> AIDToElemNames
        {
            get
            {
                lock (AIDToElemNames_static_lock)
                {
                    if (aidToElemNames_static == null)
                    {
                        // The empty map is stored before InitAIDToElemNames runs because that
                        // method fills it through the AIDToElemNames property; the nested get
                        // re-enters the lock (Monitor locks are reentrant), finds the field
                        // non-null and returns this same map instead of recursing endlessly.
                        aidToElemNames_static = new Dictionary<short, string>();
                        InitAIDToElemNames();
                    }
                }
                return aidToElemNames_static;
            }
        }

        private void InitAIDToElemNames()
        {
            // Entries from base can be copied from here to share between base class and extensions
            foreach (KeyValuePair<short, string> dict in base.AIDToElemNames)
            {
                // Base entries go in first, then the additional ones, then the overrides; Add
                // throws on any key already present, so base and additional ids must be disjoint.
                AIDToElemNames.Add(dict.Key, dict.Value);
            }

            // Entries from derived classes can be copied from here to share between base class and extensions
            foreach (KeyValuePair<short, string> dict in AdditionalAIDToElemNames)
            {
                AIDToElemNames.Add(dict.Key, dict.Value);
            }

            // For demonstration purposes
            // The entries can be also overridden from here
            foreach (KeyValuePair<short, string> dict in OverrideAIDToElemNames)
            {
                // The indexer replaces an existing entry or adds a missing one, so overrides win
                // over earlier entries; if the base map has ProductMainmanufacturer, its name
                // becomes "manufacturerOVERRIDEN".
                AIDToElemNames[dict.Key] = dict.Value;
            }
        }

        /// <summary>
        /// Instances can be modified prior to validation or default fill 
        /// or additional validation functions can be overridden with additional rules e.g. dependencies
        /// </summary>
        public override bool Fill(XElement productInfo)
        {
            // Change attribute name test
            XElement changedNameElement = base.GetXElement(productInfo, "manufacturer", true);
            // The rename happens before base.Fill, so the base fill sees the renamed element;
            // productInfo is changed in place, so the caller's XML keeps the new name.
            changedNameElement.Name = "manufacturerOVERRIDEN";

            bool retValue = base.Fill(productInfo);

            // Create these from xml
            XAttribute attr = new XAttribute("TEST_INT", 1337);
            // The test values are built here rather than read from productInfo: TEST_INT is an
            // XAttribute with value "1337" and TEST_STRING an XElement, so both SetAttribute
            // overloads are exercised. In the return below, the non-short-circuit & runs every
            // chosen SetAttribute call even when retValue is already false, and the ?: applies to
            // the whole & chain because it binds more loosely.
            XElement elem = new XElement("TEST_STRING", "TEST STR VALUE");
            // Order does not matter here !
            return retValue
                    & (MandatoryAttributes.Contains(30001) ? SetAttribute(attr, 30001, "TEST_INT_ATTR"
                    ) : true)
                    & (MandatoryAttributes.Contains(30002) ? SetAttribute(elem, 30002, "TEST_STRING_ATTR"

                    ) : true) ? true : false;
        }

        // Same method for XElements
        protected bool SetAttribute(XElement elem, short key, string name)
        {
            try
            {
                // A null element returns false, and a NullReferenceException from the base setter
                // is also reported as false; any other exception propagates to the caller.
                if (elem != null)
                {
                    base.SetAttributeValueAccordingToAttributeType(name, elem.Value);
                }
                else
                {
                    return false;
                }
            }
            catch (System.NullReferenceException)
            {
                return false;
            }
            return true;
        }

        // XAttributes
        protected bool SetAttribute(XAttribute attr, short key, string name)
        {
            try
            {
                // Same rules as the XElement overload, using the attribute's text; the value is
                // stored under name, such as "TEST_INT_ATTR", which Validate reads back.
                if (attr != null)
                {
                    base.SetAttributeValueAccordingToAttributeType(name, attr.Value);
                }
                else
                {
                    return false;
                }
            }
            catch (System.NullReferenceException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Default implementation of Validate just in case
        /// Instances can't be "Ok" i.e. valid if additional validation fails.
        /// Or those dependecies which are missing from base validations i.e. "classes not ported from QBase2Wrapper"
        /// </summary>
        public override bool Validate()
        {
            // The base result comes first; if it is false, the && guards below skip both value
            // reads.
            bool returnValue = base.Validate();

            try
            {
                // Get attribute AttributeWrapper
                ProductAttribute attribute = null;

                // The return value of TryGetAttribute is ignored; only whether attribute came back
                // non-null counts.
                TryGetAttribute("TEST_INT_ATTR", out attribute);
                returnValue &= attribute != null;
                // If TEST_INT reads back as 1337, as Fill sets it, the value is non-zero and the
                // result stays true; a stored 0 counts as invalid.
                if (returnValue && attribute.GetValue<long>() == 0)
                {
                    returnValue = false;
                }

                attribute = null;
                // A null or empty string fails the same way as a missing attribute.
                TryGetAttribute("TEST_STRING_ATTR", out attribute);
                returnValue &= attribute != null;
                if (returnValue && string.IsNullOrEmpty(attribute.GetValue<string>()))
                {
                    returnValue = false;
                }
            }
            catch (System.Exception)
            {
                // Any exception, for example from a GetValue conversion, marks the product invalid
                // instead of escaping.
                return false;
            }
            return returnValue;
        }

        public Dictionary<short, string> GetAIDToElemNames()
        {
            // Returns the merged, cached map; GetBaseAIDToElemNames returns the base class's own
            // map so the two can be compared.
            return AIDToElemNames;
        }
        
        public Dictionary<short, string> GetBaseAIDToElemNames()
        {
            return base.AIDToElemNames;
        }

        /// <summary>
        /// Public wrapper so tests can call the protected FillMarketAreaWebLinks directly.
        /// </summary>
        public bool FillMarketAreaWebLinks_public(XElement marketAreaWebLinkBaseParentElem)
        {
            return FillMarketAreaWebLinks(marketAreaWebLinkBaseParentElem);
        }
    }
}

/*
 * Wraps one CQmdMaterialColor so its red, green, blue, shininess and transparency can be edited.
 * Out-of-range input is rejected, and each accepted edit runs material change checking. A snapshot
 * taken at construction, or by a later SetOriginalMaterial call, is the baseline for
 * IsMaterialChanges and ResetToOriginalMaterial. Static helpers compare lists of these view models
 * with material arrays position by position, convert between CQmdMaterialColor and
 * CqmdMaterialProperties, and copy a new material array into a variant's MaterialVMs.
 */
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.VariantViewModels;
using Qdraw;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class MaterialVM : BaseVM
    {
        #region Fields
        //reference to our base material
        CQmdMaterialColor cQmdMaterial;

        //A copy of the original values
        CQmdMaterialColor originalMaterial;

        // for changes checking
        CheckChanges checkChanges;
        #endregion
        #region Constructors
        //Constructor with a stored materialcolor
        public MaterialVM(CQmdMaterialColor material, CheckChanges checkChanges)
        {
            this.checkChanges = checkChanges;
            cQmdMaterial = material;
            // The snapshot is taken here, so the values the material holds at construction become
            // the baseline.
            SetOriginalMaterial();
        }
        #endregion
        #region Properties
        public CQmdMaterialColor CQmdMaterialColor { get => cQmdMaterial; }
        /// <summary>
        /// Values outside 0–255 are ignored: the material keeps its value and no notification is
        /// raised, e.g. 300 leaves red unchanged. Green and Blue follow the same rule.
        /// </summary>
        public short Red
        {
            get => cQmdMaterial.red;
            set
            {
                if (ValidateByte(value))
                {
                    cQmdMaterial.red = value;
                    if (!checkChanges.IsDisableChangeChecking)
                    {
                        checkChanges.CheckMaterialChanges();
                    }
                    NotifyPropertyChanged(nameof(Red));
                }
            }
        }

        public short Green
        {
            get => cQmdMaterial.green;
            set
            {
                if (ValidateByte(value))
                {
                    cQmdMaterial.green = value;
                    if (!checkChanges.IsDisableChangeChecking)
                    {
                        checkChanges.CheckMaterialChanges();
                    }
                    NotifyPropertyChanged(nameof(Green));
                }
            }
        }

        /// <summary>
        /// Limited to 0–100 instead of 0–255. Transparency uses the same limit.
        /// </summary>
        public short Shininess
        {
            get => cQmdMaterial.shininess;
            set
            {
                if (ValidateByte(value, 100))
                {
                    cQmdMaterial.shininess = value;
                    if (!checkChanges.IsDisableChangeChecking)
                    {
                        checkChanges.CheckMaterialChanges();
                    }
                    NotifyPropertyChanged(nameof(Shininess));
                }
            }
        }
        public short Blue
        {
            get => cQmdMaterial.blue;
            set
            {
                if (ValidateByte(value))
                {
                    cQmdMaterial.blue = value;
                    if (!checkChanges.IsDisableChangeChecking)
                    {
                        checkChanges.CheckMaterialChanges();
                    }
                    NotifyPropertyChanged(nameof(Blue));
                }
            }
        }

        public short Transparency
        {
            get => cQmdMaterial.transparency;
            set
            {
                if (ValidateByte(value, 100))
                {
                    cQmdMaterial.transparency = value;
                    if (!checkChanges.IsDisableChangeChecking)
                    {
                        checkChanges.CheckMaterialChanges();
                    }
                    NotifyPropertyChanged(nameof(Transparency));
                }
            }
        }
        /// <summary>
        /// Id and Name write straight through, with no validation, change check or notification.
        /// </summary>
        public short Id
        {
            get => cQmdMaterial.id;
            set => cQmdMaterial.id = value;
        }
        public string Name
        {
            get => cQmdMaterial.name;
            set => cQmdMaterial.name = value;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Save Current Values of Material as Original Ones
        /// </summary>
        public void SetOriginalMaterial()
        {
            // The snapshot leaves out id and name, so changing them never makes IsMaterialChanges
            // true.
            originalMaterial = new CQmdMaterialColor
            {
                blue = cQmdMaterial.blue,
                red = cQmdMaterial.red,
                green = cQmdMaterial.green,
                shininess = cQmdMaterial.shininess,
                transparency = cQmdMaterial.transparency
            };
        }
        /// <summary>
        /// Reset material back to original values
        /// </summary>
        public void ResetToOriginalMaterial()
        {
            // Restores through SetValues, which notifies all five properties. Change checking then
            // runs even when CheckChanges has it disabled, unlike in the property setters.
            SetValues(originalMaterial.red, originalMaterial.green, originalMaterial.blue, originalMaterial.shininess, originalMaterial.transparency);
            checkChanges.CheckMaterialChanges();
        }
        /// <summary>
        /// Check if material changes between the stored original values and the current ones
        /// </summary>
        /// <returns>Returns true if there are changes</returns>
        public bool IsMaterialChanges()
        {
            // Compares only the five numeric fields against the snapshot.
            bool isSame = (originalMaterial.blue == cQmdMaterial.blue &&
                           originalMaterial.green == cQmdMaterial.green &&
                           originalMaterial.red == cQmdMaterial.red &&
                           originalMaterial.shininess == cQmdMaterial.shininess &&
                           originalMaterial.transparency == cQmdMaterial.transparency);
            return !isSame;
        }

        /// <summary>
        /// Set values for all items of the material,
        /// only set shinines and transparency if values are defined
        /// </summary>
        /// <param name="red"></param>
        /// <param name="green"></param>
        /// <param name="blue"></param>
        /// <param name="shininess"></param>
        /// <param name="transparency"></param>
        public void SetValues(short red, short green, short blue, short shininess = -1, short transparency = -1)
        {
            // No range check is made here, unlike in the property setters.
            cQmdMaterial.red = red;
            cQmdMaterial.green = green;
            cQmdMaterial.blue = blue;
            // -1 marks a value as not given, so shininess and transparency keep their current
            // values, e.g. SetValues(10, 20, 30) changes only the three colours.
            if (!(shininess == -1))
            {
                cQmdMaterial.shininess = shininess;
            }
            if (!(transparency == -1))
            {
                cQmdMaterial.transparency = transparency;
            }
            // All five notifications are raised even for unchanged values, and no change check
            // runs here.
            NotifyPropertyChanged(nameof(Blue));
            NotifyPropertyChanged(nameof(Red));
            NotifyPropertyChanged(nameof(Green));
            NotifyPropertyChanged(nameof(Transparency));
            NotifyPropertyChanged(nameof(Shininess));
        }
        /// <summary>
        /// Validate if input value is a short and within the values of the acceptable range
        /// </summary>
        /// <param name="value"></param>
        /// <param name="max">maxvalues is 255 for colors and 100 for transparency and shininness </param>
        /// <returns></returns>
        private bool ValidateByte(short value, short max = 255)
        {
            // A short always round-trips through ToString and TryParse, so only the range 0..max
            // decides the result, e.g. with max 100, 100 passes while 101 or -1 fail.
            if (!short.TryParse(value.ToString(), out value))
            {
                return false;
            }
            else if (value < 0 || value > max)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Overload taking a CQmdMaterialColor, not an override of object.Equals. It compares all
        /// five numeric fields plus name and id.
        /// </summary>
        public bool Equals(CQmdMaterialColor color)
        {
            if (color.red == Red &&
                color.blue == Blue &&
                color.green == Green &&
                color.shininess == Shininess &&
                color.transparency == Transparency &&
                color.name == Name &&
                color.id == Id)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares against CqmdMaterialProperties by mapping shinessPrs, transparencyPrs and
        /// mtrId; the name is not compared.
        /// </summary>
        public bool Equals(CqmdMaterialProperties color)
        {
            if (color.red == Red &&
                color.blue == Blue &&
                color.green == Green &&
                color.shinessPrs == Shininess &&
                color.transparencyPrs == Transparency &&
                color.mtrId == Id)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists of different length are unequal. Equal-length lists are compared position by
        /// position, so the same materials in another order are unequal, and two empty lists are
        /// equal.
        /// </summary>
        public static bool AreMaterialListsEqual(List<MaterialVM> list1, List<MaterialVM> list2)
        {
            if (list1.Count == list2.Count)
            {
                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i].cQmdMaterial))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same positional rule, comparing list2's view models against the property array.
        /// </summary>
        public static bool AreMaterialListsEqual(CqmdMaterialProperties[] list1, List<MaterialVM> list2)
        {
            if (list1.Length == list2.Count)
            {
                for (int i = 0; i < list1.Length; i++)
                {
                    if (!list2[i].Equals(list1[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Widens each property field to short.
        /// </summary>
        public static CQmdMaterialColor ConvertToMaterialColor(CqmdMaterialProperties m)
        {
            return new CQmdMaterialColor()
            {
                blue = (short)m.blue,
                green = (short)m.green,
                id = m.mtrId,
                red = (short)m.red,
                shininess = (short)m.shinessPrs,
                transparency = (short)m.transparencyPrs
            };
        }

        /// <summary>
        /// Casts to byte keep only the low eight bits in the default unchecked context. Values from
        /// 0 to 255 convert unchanged, while -1, for example, becomes 255. The name is not carried
        /// over.
        /// </summary>
        public static CqmdMaterialProperties ConvertToMaterialProp(CQmdMaterialColor m)
        {
            return new CqmdMaterialProperties()
            {
                blue = (byte)m.blue,
                green = (byte)m.green,
                mtrId = m.id,
                red = (byte)m.red,
                shinessPrs = (byte)m.shininess,
                transparencyPrs = (byte)m.transparency
            };
        }

        public static void UpdateMaterials(VariantVM variantVM, CQmdMaterialColor[] NewMats)
        {
            // Applied only when the counts match; otherwise nothing changes and no change check
            // runs. Because SetValues is used, a -1 shininess or transparency in NewMats keeps the
            // current value.
            if (variantVM.MaterialVMs.Count == NewMats.Length)
            {
                for (int i = 0; i < variantVM.MaterialVMs.Count; i++)
                {
                    variantVM.MaterialVMs[i].SetValues(
                       NewMats[i].red,
                       NewMats[i].green,
                       NewMats[i].blue,
                       NewMats[i].shininess,
                       NewMats[i].transparency);
                }
                // One change check runs after all materials are updated, using the main view
                // model's CheckChanges.
                variantVM.MainVM.CheckChanges.CheckMaterialChanges();
            }
        }

        public static CQmdMaterialColor[] ConvertToMaterial(object[] materials)
        {
            // Every element must be a CqmdMaterialProperties, or the cast throws
            // InvalidCastException.
            return materials.ToList().ConvertAll(x => ConvertToMaterialColor((CqmdMaterialProperties)x)).ToArray();
        }

        public static object[] ConvertVmToProperties(List<MaterialVM> mats)
        {
            // Keeps the list order, so the result lines up with the positional comparison in
            // AreMaterialListsEqual.
            return mats.ConvertAll(x => ConvertToMaterialProp(x.cQmdMaterial)).ToArray();
        }
    }


}

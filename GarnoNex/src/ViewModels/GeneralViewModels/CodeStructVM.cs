/*
 * Keeps an editable table of code-structure items for a product and converts it both ways with the
 * product's code-structure attributes. Decoding splits a brace-delimited string into constant,
 * product-code and mandatory height, width/length and diameter items, and reads their digit and
 * unit settings into shared index fields. Encoding turns the table back into two strings: a main
 * form with a colon before digits, written to CodeStructALL, and a compact form, written to
 * McrCodeStruct. Each command edits the table and then calls UpdateVisibleCodeStruct, which
 * encodes and then decodes again. The static initializer builds default strings from the product's
 * sizing mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;
using GarnoNex.Utils;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.GeneralViewModels
{
	/// <summary>
	/// View model behind the code-structure editor of one product view model; the table, the index
	/// fields and the product's attributes stay in step through encode and decode.
	/// </summary>
	public class CodeStructVM : BaseVM
	{
		public CodeStructVM(ProductVM productVM)
		{
			// Every later step depends on this product view model and its Product being set,
			// including the encode and decode run at the end of the constructor.
			_productVM = productVM;
			CodeStructTableStrings = new ObservableCollection<CodeStructItem>();
			// A single shared item stands for the product code; decode, add and remove all use
			// this same instance, so it can appear in the table at most once through these paths.
			ProductCodeCodeStructItem = new ProductCodeCodeStructItem();

			_heightDigitsIndex = 0;
			_heightUnitsIndex = 0;
			_lengthDigitsIndex = 0;
			_diameterDigitsIndex = 0;
			_canDeleteCodeStructString = true;

			// Radiators label the B element as length and use their own length unit index; other
			// products label it as width and use the height unit index.
			_isRadiator = _productVM is RadiatorsProductVM;

			RemoveCodeStructString = new CRelayCommand(param => RemoveCodeStructStringCmdExecute());
			MoveCodeStructStringUp = new CRelayCommand(param => MoveCodeStructStringUpCmdExecute());
			MoveCodeStructStringDown = new CRelayCommand(param => MoveCodeStructStringDownCmdExecute());
			AddConstantCommand = new CRelayCommand(param => AddConstantCmdExecute());
			AddProductCode = new CRelayCommand(param => AddProductCodeCmdExecute());

			// Runs a full encode and decode so the table is filled from the product's stored code
			// structure as soon as the view model is built.
			UpdateVisibleCodeStruct();
		}

		#region variables

		/// <summary>
		/// Maps a unit index to the suffix written after an element; -1 means no suffix and is
		/// chosen by BuildCodeStructElement only when the digits are 1 and the units are 0.
		/// </summary>
		private readonly Dictionary<int, string> _unitDictionary = new Dictionary<int, string>
		{
			{ -1, string.Empty },
			{ 0, "mm" },
			{ 1, "cm" },
			{ 2, "dm" }
		};

		private ProductVM _productVM;
		private ProductCodeCodeStructItem _productCodeCodeStructItem;
		private bool _isRadiator;
		private int _currentCodeStructTableIndex;
		/// <summary>
		/// Shared unit index: it drives height and diameter, and also width when the product is not
		/// a radiator.
		/// </summary>
		private int _heightUnitsIndex;
		private int _lengthUnitsIndex;
		private int _lengthDigitsIndex;
		private int _heightDigitsIndex;
		private int _diameterDigitsIndex;
		/// <summary>
		/// Number of diameters minus one; 0 means a single diameter, and item indices are kept only
		/// when it is non-zero.
		/// </summary>
		private int _codeStructDiametersIndex;
		private bool _canDeleteCodeStructString;
		private string _productCode;

		#endregion

		#region properties

		/// <summary>
		/// Returns an empty list when there is no product or its ClassID is null; otherwise it asks
		/// CodeStructUtils for the choices that belong to that class.
		/// </summary>
		public List<string> CodeStructDiameters
		{
			get
			{
				var uintClassID = (_productVM?.Product?.ClassID).GetValueOrDefault();
				var uintNullable = _productVM?.Product?.ClassID;
				if (uintNullable != null)
				{
					return CodeStructUtils.GetCodeStructDiameters(uintClassID);
				}
				return new List<string>();
			}
		}

		public ObservableCollection<CodeStructItem> CodeStructTableStrings
		{
			get => PropertyValue(() => CodeStructTableStrings);
			set => SetPropertyValue(() => CodeStructTableStrings, value);
		}

		/// <summary>
		/// Selected table row; the remove and move-down commands treat -1 as no selection, and
		/// setting it raises no change notification by itself.
		/// </summary>
		public int CurrentCodeStructTableIndex
		{
			get => _currentCodeStructTableIndex;
			set => _currentCodeStructTableIndex = value;
		}

		/// <summary>
		/// Each digit and unit setter re-encodes at once, so a change in the UI is written to the
		/// product attributes before the notification is raised.
		/// </summary>
		public int HeightUnitsIndex
		{
			get => _heightUnitsIndex;
			set
			{
				_heightUnitsIndex = value;
				EncodeCodeStructString();

				NotifyPropertyChanged("HeightUnitsIndex");
			}
		}

		public int LengthUnitsIndex
		{
			get => _lengthUnitsIndex;
			set
			{
				_lengthUnitsIndex = value;
				EncodeCodeStructString();

				NotifyPropertyChanged("LengthUnitsIndex");
			}
		}

		public int LengthDigitsIndex
		{
			get => _lengthDigitsIndex;
			set
			{
				_lengthDigitsIndex = value;
				EncodeCodeStructString();

				NotifyPropertyChanged("LengthDigitsIndex");
			}
		}

		public int HeightDigitsIndex
		{
			get => _heightDigitsIndex;
			set
			{
				_heightDigitsIndex = value;
				EncodeCodeStructString();

				NotifyPropertyChanged("HeightDigitsIndex");
			}
		}

		public int DiameterDigitsIndex
		{
			get => _diameterDigitsIndex;
			set
			{
				_diameterDigitsIndex = value;
				EncodeCodeStructString();

				NotifyPropertyChanged("DiameterDigitsIndex");
			}
		}

		/// <summary>
		/// Changing the diameter count first adds or removes table items so the table matches the
		/// new count, and then encodes the result.
		/// </summary>
		public int CodeStructDiametersIndex
		{
			get => _codeStructDiametersIndex;
			set
			{
				_codeStructDiametersIndex = value;
				UpdateDiameterCodeStructItems();
				EncodeCodeStructString();
				NotifyPropertyChanged("CodeStructDiametersIndex");
			}
		}

		public bool CanDeleteCodeStructString
		{
			get => _canDeleteCodeStructString;
			set => SetAndRaise(ref _canDeleteCodeStructString, value, "CanDeleteCodeStructString");
		}

		public ProductCodeCodeStructItem ProductCodeCodeStructItem
		{
			get => _productCodeCodeStructItem;
			set => _productCodeCodeStructItem = value;
		}

		/// <summary>
		/// Mirrors the value into the shared product-code item, so the table row shows the same
		/// code.
		/// </summary>
		public string ProductCode
		{
			get => _productCode;
			set
			{
				ProductCodeCodeStructItem.ContentText = value;
				SetAndRaise(ref _productCode, value, "ProductCode");
			}
		}

		public string CodeStructString { get; set; }

		public bool AddProductCodeEnabled { get; set; }

		#endregion

		#region commands

		public CRelayCommand RemoveCodeStructString { get; set; }

		public CRelayCommand MoveCodeStructStringUp { get; set; }

		public CRelayCommand MoveCodeStructStringDown { get; set; }

		public CRelayCommand AddConstantCommand { get; set; }

		public CRelayCommand AddProductCode { get; set; }

		#endregion

		#region methods

		/// <summary>
		/// Fills CodeStructALL and McrCodeStruct with defaults derived from SizingMode, but only
		/// when a code-structure attribute exists; GS_CODESTRUCT is used as a fallback for
		/// GS_ALLCODESTRUCT.
		/// </summary>
		public static void InitializeCodeStruct(Product product)
		{
			product.TryGetAttribute(MCCommonUtils.GetName(new { ProductAttributes.GS_ALLCODESTRUCT }),
				out var allCodeStructAttribute);

			if (allCodeStructAttribute == null)
			{
				product.TryGetAttribute(MCCommonUtils.GetName(new { ProductAttributes.GS_CODESTRUCT }),
					out allCodeStructAttribute);
			}

			product.TryGetAttribute(MCCommonUtils.GetName(new { ProductAttributes.GS_MCRCODESTRUCT }),
				out var mcrCodeStructAttribute);

			string allCodeStruct = string.Empty;
			string mcrCodeStruct = string.Empty;
			if (allCodeStructAttribute != null)
			{
				product.TryGetAttribute(MCCommonUtils.GetName(new { ProductAttributes.GS_PRODUCTCODE_ALL }),
					out var productCodeAllAttr);
				// Radiators get 4 digits in millimetres, and a colon in the main form; other
				// products get bare elements.
				string radiatorDefaultNumber = product is RadiatorsProduct ? "4" : string.Empty;
				string mmReplacement = radiatorDefaultNumber == "4" ? "mm" : string.Empty;
				string radiatorDefaultColon = radiatorDefaultNumber == "4" ? ":" : string.Empty;

				// Example: SizingMode 5, product code X, radiator gives X-{H:4mm}-{B:4mm} and
				// {C}{[-]}{H4mm}{[-]}{B4mm}; the same product that is not a radiator gives
				// X-{H}-{B} and {C}{[-]}{H}{[-]}{B}.
				switch (product.Attributes["SizingMode"].GetValue<short>())
				{
					case 5:
						allCodeStruct = productCodeAllAttr.GetValue<string>() + "-{H" + radiatorDefaultColon +
										radiatorDefaultNumber + mmReplacement + "}-{B" + radiatorDefaultColon +
										radiatorDefaultNumber + mmReplacement + "}";
						mcrCodeStruct = "{C}{[-]}{H" + radiatorDefaultNumber + mmReplacement + "}{[-]}{B" +
										radiatorDefaultNumber + mmReplacement + "}";
						break;
					case 4:
					case 15:
						allCodeStruct = productCodeAllAttr.GetValue<string>() + "-{D" + radiatorDefaultColon +
										radiatorDefaultNumber + mmReplacement + "}";
						mcrCodeStruct = "{C}{[-]}{D" + radiatorDefaultNumber + mmReplacement + "}";
						break;
					// Mode 99 picks height and width for rectangular ducts and a single diameter
					// otherwise.
					case 99:
						if (product.IsRectangleDuct)
						{
							allCodeStruct = productCodeAllAttr.GetValue<string>() + "-{H" + radiatorDefaultColon +
											radiatorDefaultNumber + mmReplacement + "}-{B" + radiatorDefaultColon +
											radiatorDefaultNumber + mmReplacement + "}";
							mcrCodeStruct = "{C}{[-]}{H" + radiatorDefaultNumber + mmReplacement + "}{[-]}{B" +
											radiatorDefaultNumber + mmReplacement + "}";
						}
						else
						{
							allCodeStruct = productCodeAllAttr.GetValue<string>() + "-{D" + radiatorDefaultColon +
											radiatorDefaultNumber + mmReplacement + "}";
							mcrCodeStruct = "{C}{[-]}{D" + radiatorDefaultNumber + mmReplacement + "}";
						}

						break;
				}

				// For any SizingMode not listed, both strings stay empty and empty values are
				// still written.
				allCodeStructAttribute.SetValue(allCodeStruct);
				mcrCodeStructAttribute.SetValue(mcrCodeStruct);

				product.SetAttribute<string>("CodeStructALL", allCodeStructAttribute);
				product.SetAttribute<string>("McrCodeStruct", mcrCodeStructAttribute);
			}
		}

		/// <summary>
		/// Rebuilds the table from a code-structure string; by default, items are recognised with
		/// the McrCodeStruct checker, and a new McrCodeStruct uses the class- and unit-aware
		/// checker instead.
		/// </summary>
		public void DecodeCodeStructString(string inputString, bool isNewMcrCodeStruct = false)
		{
			// Set true before parsing; CreateCodeStructTableStrings clears it if the string holds
			// a C element, which stops the product code from being added twice.
			AddProductCodeEnabled = true;
			CodeStructUtils.CheckMaskItem checkMaskItem = CodeStructUtils.CheckMcrCodeStruct;

			if (isNewMcrCodeStruct)
			{
				checkMaskItem = (inputStr, item) => CodeStructUtils.CheckCodeStruct(inputStr,
					item, _productVM.Product.ClassID, _productVM.MainVM.Units);

			}
			CodeStructTableStrings.Clear();

			// Example: {C}{[-]}{D4mm} splits into C, [-] and D4mm; empty entries between adjacent
			// braces are dropped.
			string[] splitRawString = inputString.Split(
				new[] { "}", "{" }, StringSplitOptions.RemoveEmptyEntries);
			int numberOfDiameters = CodeStructUtils.GetDiameterCount(checkMaskItem, splitRawString);
			// Going through the property runs UpdateDiameterCodeStructItems and
			// EncodeCodeStructString on the just-cleared table, so they find no items, and the
			// encoder's attribute writes are skipped because its lists are empty.
			CodeStructDiametersIndex = numberOfDiameters - 1;
			// True when more than one diameter was found.
			bool isSingleDiameter = numberOfDiameters > 1;

			List<CodeStructItem> codeStructStrings = CreateCodeStructTableStrings(checkMaskItem, splitRawString,
				isSingleDiameter, _isRadiator);
			codeStructStrings.ForEach(s => CodeStructTableStrings.Add(s));

			// Writes the backing fields directly, so reading the digits and units does not trigger
			// another encode.
			SetDigitsAndUnits(codeStructStrings);

			if (_productVM.Product.Attributes.ContainsKey("CodeStruct") ||
				_productVM.Product.Attributes.ContainsKey("McrCodeStruct"))
			{
				var variantVM = (CodeStructVariantVM)_productVM?.CurrentVariantVM;
				variantVM?.DefineSizes();
			}
			// CodeStructString is the plain concatenation of the table's display texts, not the
			// encoded form.
			var codeStructBuilder = new StringBuilder();
			CommonUtils.ForEach(CodeStructTableStrings, x =>
				codeStructBuilder.Append(x.ContentText));
			CodeStructString = codeStructBuilder.ToString();

			if (_productVM.VariantLightVMs.Count > 0)
				_productVM.VariantLightVMs[0]?.NotifyListHeader();
			// Only HeightUnitsIndex is announced here, although SetDigitsAndUnits may also have
			// changed the digit indices and the length unit index.
			NotifyPropertyChanged("HeightUnitsIndex");
			NotifyPropertyChanged("AddProductCodeEnabled");
		}

		/// <summary>
		/// When several items of one kind exist, the last one processed decides the shared index
		/// fields.
		/// </summary>
		private void SetDigitsAndUnits(List<CodeStructItem> codeStructStrings)
		{
			foreach (CodeStructItem codeStructItem in codeStructStrings)
			{
				if (codeStructItem is MandatoryCodeStructItem mandatoryItem)
				{
					switch (mandatoryItem.VariableType)
					{
						case CodeStructVariableType.Height:
							SetHeightDigitsAndUnits(mandatoryItem.RawString);
							break;
						case CodeStructVariableType.Length:
							SetLengthDigitsAndUnits(mandatoryItem.RawString);
							break;
						case CodeStructVariableType.Diameter:
							SetDiameterDigitsAndUnits(mandatoryItem.RawString);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns one more than the number of items of this type already in the list, so the first
		/// height gets 1 and the second gets 2.
		/// </summary>
		private static int GetIndexOfTypeIn(CodeStructVariableType type, List<CodeStructItem> items)
		{
			int index = 1;
			foreach (CodeStructItem codeStructItem in items)
			{
				if (codeStructItem is MandatoryCodeStructItem mandatoryItem)
				{
					if (mandatoryItem.VariableType == type)
					{
						index++;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Classifies each split token and replaces it in the array with its display text, which is
		/// a localised label, the product code or the token itself, and builds the matching items
		/// in order.
		/// </summary>
		private List<CodeStructItem> CreateCodeStructTableStrings(
			CodeStructUtils.CheckMaskItem checkMaskItem, string[] splitRawString,
			bool containsMultipleDiameters, bool isRadiator)
		{
			List<CodeStructItem> codeStruct = new List<CodeStructItem>();

			for (int i = 0; i < splitRawString.Length; i++)
			{
				string item = splitRawString[i];

				CodeStructItem codeStructItem;
				if (checkMaskItem(item, "B"))
				{
					CodeStructVariableType structVariable = CodeStructVariableType.Length;
					int index = GetIndexOfTypeIn(structVariable, codeStruct);
					codeStructItem = SetMandatoryCodeItemAttributes(structVariable, item, index);
					// The localised label written here is what EncodeCodeStructString later
					// searches for to recognise the item, so renaming a label string changes how
					// items are detected.
					splitRawString[i] = isRadiator ? App.LocalStr("CodeStruct_Length") : App.LocalStr("CodeStruct_Width");
				}
				else if (checkMaskItem(item, "H"))
				{
					CodeStructVariableType structVariable = CodeStructVariableType.Height;
					int index = GetIndexOfTypeIn(structVariable, codeStruct);
					codeStructItem = SetMandatoryCodeItemAttributes(structVariable, item, index);
					splitRawString[i] = App.LocalStr("CodeStruct_Height");
				}
				else if (checkMaskItem(item, "D"))
				{
					CodeStructVariableType structVariable = CodeStructVariableType.Diameter;
					int index = GetIndexOfTypeIn(structVariable, codeStruct);
					codeStructItem = SetMandatoryCodeItemAttributes(structVariable, item, index);
					splitRawString[i] = App.LocalStr("CodeStruct_Diameter");
				}
				else if (item.Equals("C"))
				{
					// With a current variant, its ProductCodeALL attribute supplies the code;
					// otherwise the product's list header is used.
					if (_productVM.CurrentVariantVM != null)
					{
						splitRawString[i] = _productVM.CurrentVariantVM
															  .AttributeVMs["ProductCodeALL"].GetValue<string>();
					}
					else
					{
						splitRawString[i] = _productVM.ListHeader;
					}
					codeStructItem = ProductCodeCodeStructItem;
					ProductCode = splitRawString[i];
					AddProductCodeEnabled = false;
				}
				else
				{
					codeStructItem = new ConstantCodeStructItem();
				}

				codeStructItem.ContentText = splitRawString[i];

				// Constant tokens lose their square brackets, so [-] is shown as -.
				if (codeStructItem is ConstantCodeStructItem)
				{
					codeStructItem.ContentText = codeStructItem.ContentText
						.Replace("[", string.Empty)
						.Replace("]", string.Empty);
				}

				codeStruct.Add(codeStructItem);
			}

			return codeStruct;
		}

		/// <summary>
		/// Builds the main and compact strings item by item from the table, stores them in the
		/// product attributes, runs change checking, refreshes variant sizes, and rebuilds
		/// CodeStructString.
		/// </summary>
		public void EncodeCodeStructString()
		{
			List<string> mcrTempStrings = new List<string>();

			// Both lists start as copies of the display texts, and each index is then overwritten
			// with that item's encoded element.
			List<string> mainTempStrings = CodeStructTableStrings.Select(t => t.ContentText).ToList();
			mainTempStrings.ForEach(x => mcrTempStrings.Add(x));

			for(var i = 0; i < mainTempStrings.Count; i++)
			{
				// A mandatory item is recognised by the localised label in its text; each match is
				// also replaced by a freshly built item, so its unit and digits follow the current
				// index fields.
				if (CodeStructTableStrings[i] is MandatoryCodeStructItem mandatoryCodeStructItem)
				{
					if (mainTempStrings[i].Contains(App.LocalStr("CodeStruct_Length")) || mainTempStrings[i].Contains(App.LocalStr("CodeStruct_Width")))
					{
						int mcrUnits = _isRadiator
							? _lengthUnitsIndex
							: _heightUnitsIndex;

						string mcrStr;
						string mainStr;

						// Pipe and duct series ignore the digit and unit settings. With several
						// diameters, the element carries the item index, for example {B2}; with
						// one diameter it is just {B}.
						if (_productVM is PipeSeriesAndFittingsProductVM || _productVM is DuctSeriesAndFittingsProductVM)
						{
							mainStr = BuildCodeStructElement("B" + (CodeStructDiametersIndex > 0 ? mandatoryCodeStructItem.ItemIndex.ToString() : string.Empty), "1", 0, out mcrStr);
							CodeStructTableStrings[i] = SetMandatoryCodeItemAttributes(CodeStructVariableType.Length,
								 mandatoryCodeStructItem.RawString, mandatoryCodeStructItem.ItemIndex);
						}
						else
						{
							// Example: _lengthDigitsIndex 3 and units 0 give {B:4mm} for the main
							// form and {B4mm} for the compact form.
							mainStr = BuildCodeStructElement("B", (_lengthDigitsIndex + 1).ToString(), mcrUnits, out mcrStr);
							CodeStructTableStrings[i] = SetMandatoryCodeItemAttributes(CodeStructVariableType.Length,
								mandatoryCodeStructItem.RawString, 0);
						}

						mcrTempStrings[i] = mcrStr;
						mainTempStrings[i] = mainStr;
					}

					if (mainTempStrings[i].Contains(App.LocalStr("CodeStruct_Height")))
					{
						string mcrStr;
						string mainStr;
						int mcrUnits = _heightUnitsIndex;

						if (_productVM is PipeSeriesAndFittingsProductVM || _productVM is DuctSeriesAndFittingsProductVM)
						{
							string circleFormulaElement = "H" + (CodeStructDiametersIndex > 0 ? mandatoryCodeStructItem.ItemIndex.ToString() : string.Empty);
							mainStr = BuildCodeStructElement(circleFormulaElement, "1", 0, out mcrStr);
							CodeStructTableStrings[i] = SetMandatoryCodeItemAttributes(CodeStructVariableType.Height,
								mandatoryCodeStructItem.RawString, mandatoryCodeStructItem.ItemIndex);
						}
						else
						{
							mainStr = BuildCodeStructElement("H", (_heightDigitsIndex + 1).ToString(), mcrUnits, out mcrStr);
							CodeStructTableStrings[i] = SetMandatoryCodeItemAttributes(CodeStructVariableType.Height,
								mandatoryCodeStructItem.RawString, 0);
						}

						mcrTempStrings[i] = mcrStr;
						mainTempStrings[i] = mainStr;
					}

					if (mainTempStrings[i].Contains(App.LocalStr("CodeStruct_Diameter")))
					{
						string mcrStr;
						string mainStr;
						if (_productVM is PipeSeriesAndFittingsProductVM || _productVM is DuctSeriesAndFittingsProductVM)
						{
							string circleFormulaElement =
								"D" + (CodeStructDiametersIndex > 0 ? mandatoryCodeStructItem.ItemIndex.ToString() : string.Empty);
							mainStr = BuildCodeStructElement(circleFormulaElement, "1", 0, out mcrStr);
							CodeStructTableStrings[i] = SetMandatoryCodeItemAttributes(
								CodeStructVariableType.Diameter, mandatoryCodeStructItem.RawString, mandatoryCodeStructItem.ItemIndex);
						}
						else
						{
							// Diameter always uses the shared height unit index.
							mainStr = BuildCodeStructElement("D", (_diameterDigitsIndex + 1).ToString(), _heightUnitsIndex, out mcrStr);
							CodeStructTableStrings[i] = SetMandatoryCodeItemAttributes(
								CodeStructVariableType.Diameter, mandatoryCodeStructItem.RawString, 0);
						}

						mcrTempStrings[i] = mcrStr;
						mainTempStrings[i] = mainStr;
					}
				}
				// Constants and the product code bring their own encoded texts for each form.
				if (CodeStructTableStrings[i] is ProductCodeCodeStructItem || CodeStructTableStrings[i] is ConstantCodeStructItem)
				{
					mainTempStrings[i] = CodeStructTableStrings[i].CodeStructText;
					mcrTempStrings[i] = CodeStructTableStrings[i].McrCodeStructText;
				}
			}
			if (_productVM.Product.Attributes.ContainsKey("CodeStruct"))
			{
				if (_productVM.Product.Attributes["CodeStructALL"] != null && mainTempStrings.Count > 0)
				{
					_productVM.Product.Attributes["CodeStructALL"].SetValue(
						string.Join(string.Empty, mainTempStrings));
				}
			}
			if (_productVM.Product.Attributes.ContainsKey("McrCodeStruct"))
			{
				if (_productVM.Product.Attributes["McrCodeStruct"] != null && mcrTempStrings.Count > 0)
				{
					// Records whether McrCodeStruct was empty or null before this write; in that
					// case the attributes are saved at once after the first value is stored.
					bool createMcrWithSaving = _productVM.Product.Attributes["McrCodeStruct"].GetValue<string>() == string.Empty ||
											   _productVM.Product.Attributes["McrCodeStruct"].GetValue<string>() == null;

					_productVM.Product.Attributes["McrCodeStruct"].SetValue(
						string.Join(string.Empty, mcrTempStrings));

					if (createMcrWithSaving)
					{
						_productVM.MainVM.SaveChangesCmdExecute(SaveChanges.Attributes);
					}
				}
			}

			if (mainTempStrings.Count > 0)
			{
				// Change checking runs only when it is not disabled on the product view model and
				// the table produced at least one item.
				if (!_productVM.CheckChanges.IsDisableChangeChecking)
				{
					_productVM.CheckChanges.CheckAttributeChanges();
				}
			}

			if (_productVM.Product.Attributes.ContainsKey("CodeStruct") ||
				_productVM.Product.Attributes.ContainsKey("McrCodeStruct"))
			{
				var variantVM = (CodeStructVariantVM)_productVM?.CurrentVariantVM;
				variantVM?.DefineSizes();
			}
			var codeStructBuilder = new StringBuilder();
			CommonUtils.ForEach(CodeStructTableStrings, x =>
				codeStructBuilder.Append(x.ContentText));
			CodeStructString = codeStructBuilder.ToString();
			if (_productVM.CurrentVariantVM != null)
				_productVM.CurrentVariantVM?.NotifyListHeader();
		}

		/// <summary>
		/// Encoding comes first so edits to the table reach the attributes before the table is
		/// rebuilt from the product's McrCodeStruct.
		/// </summary>
		public void UpdateVisibleCodeStruct()
		{
			EncodeCodeStructString();
			DecodeCodeStructString(_productVM.Product.McrCodeStruct);
		}

		public void NotifyCanDeleteChanged()
		{
			NotifyPropertyChanged("CanDeleteCodeStructString");
		}

		#region CommandExecute

		/// <summary>
		/// Only constants and the product code can be removed; mandatory items are ignored, and so
		/// is having no selection (-1).
		/// </summary>
		private void RemoveCodeStructStringCmdExecute()
		{
			if (!(_currentCodeStructTableIndex == -1))
			{
				switch (CodeStructTableStrings[_currentCodeStructTableIndex])
				{
					case ConstantCodeStructItem _:
						CodeStructTableStrings.RemoveAt(_currentCodeStructTableIndex);

						// Moves the selection to the previous row, or keeps it at 0 when the first
						// row was removed.
						if (_currentCodeStructTableIndex != 0)
						{
							CurrentCodeStructTableIndex = _currentCodeStructTableIndex - 1;
						}
						else
						{
							CurrentCodeStructTableIndex = 0;
						}

						UpdateVisibleCodeStruct();
						break;
					case ProductCodeCodeStructItem _:
						RemoveProductCode();
						break;
				}
			}
		}

		/// <summary>
		/// Adds or removes diameter items, or height-and-width groups, so their count equals
		/// _codeStructDiametersIndex + 1.
		/// </summary>
		private void UpdateDiameterCodeStructItems()
		{
			int diameterCount = CodeStructTableStrings.Count(x => (x as MandatoryCodeStructItem)?.VariableType == CodeStructVariableType.Diameter);
			int heightCount = CodeStructTableStrings.Count(x => (x as MandatoryCodeStructItem)?.VariableType == CodeStructVariableType.Height);
			if (diameterCount > 0)
			{
				if (diameterCount > _codeStructDiametersIndex + 1)
				{
					// Surplus diameters are removed from the end of the list after sorting by
					// text, and each one takes the - separator before it when there is one.
					List<CodeStructItem> items =
						CodeStructTableStrings.Where(x => x.ContentText.Contains(App.LocalStr("CodeStruct_Diameter")))
											  .OrderBy(x => x.ContentText)
											  .ToList();

					// Example: 3 diameters and index 0 give a target of 1, so items[2] and then
					// items[1] are removed; i stays at least 2, so the i - 2 check always passes
					// inside this loop.
					for (int i = diameterCount; i > _codeStructDiametersIndex + 1; i--)
					{
						if (i - 2 >= 0)
						{
							if (CodeStructTableStrings[CodeStructTableStrings.IndexOf(items[i - 1]) - 1].ContentText ==
								"-")
							{
								CodeStructTableStrings.RemoveAt(CodeStructTableStrings.IndexOf(items[i - 1]) - 1);
							}
						}

						CodeStructTableStrings.Remove(items[i - 1]);
					}
				}
				else if (diameterCount < _codeStructDiametersIndex + 1)
				{
					if (diameterCount == 1)
					{
						// When growing from a single diameter, that diameter becomes item 1, so
						// the new ones continue the numbering.
						MandatoryCodeStructItem diameter = (MandatoryCodeStructItem)CodeStructTableStrings.Where(x => x is MandatoryCodeStructItem)
											  .FirstOrDefault(x => (x as MandatoryCodeStructItem).VariableType == CodeStructVariableType.Diameter);
						if (diameter != null)
							diameter.ItemIndex = 1;

					}

					// Example: 1 diameter and index 2 append -, D2, -, D3, each new diameter with
					// its own ItemIndex and RawString.
					for (int i = diameterCount + 1; i <= _codeStructDiametersIndex + 1; i++)
					{
						CodeStructTableStrings.Add(
							new ConstantCodeStructItem
							{
								ContentText = "-"
							});
						CodeStructTableStrings.Add(
							new MandatoryCodeStructItem
							{
								VariableType = CodeStructVariableType.Diameter,
								ContentText = App.LocalStr("CodeStruct_Diameter"),
								ItemIndex = i,
								RawString = string.Format("D{0}", i)
							});
					}

				}
			}

			if (heightCount > 0)
			{
				if (heightCount > _codeStructDiametersIndex + 1)
				{
					// The surplus list is built from items labelled as width, while the count
					// comes from height items.
					List<CodeStructItem> items =
						CodeStructTableStrings.Where(x => x.ContentText.Contains(App.LocalStr("CodeStruct_Width")))
											  .OrderBy(x => x.ContentText)
											  .ToList();

					for (int i = heightCount; i > _codeStructDiametersIndex + 1; i--)
					{
						if (i - 2 >= 0)
						{
							if (CodeStructTableStrings[CodeStructTableStrings.IndexOf(items[i - 1]) - 1].ContentText ==
								"-")
							{
								// Removes three items before the width: the - before it, the
								// height and the - before that height, which is the layout the add
								// loop below creates.
								CodeStructTableStrings.RemoveAt(CodeStructTableStrings.IndexOf(items[i - 1]) - 1);
								CodeStructTableStrings.RemoveAt(CodeStructTableStrings.IndexOf(items[i - 1]) - 1);
								CodeStructTableStrings.RemoveAt(CodeStructTableStrings.IndexOf(items[i - 1]) - 1);
							}
						}

						CodeStructTableStrings.Remove(items[i - 1]);
					}
				}
				else if (heightCount < _codeStructDiametersIndex + 1)
				{
					if (heightCount == 1)
					{
						MandatoryCodeStructItem height = (MandatoryCodeStructItem)CodeStructTableStrings.Where(x => x is MandatoryCodeStructItem)
											  .FirstOrDefault(x => (x as MandatoryCodeStructItem).VariableType == CodeStructVariableType.Height);
						if (height != null)
							height.ItemIndex = 1;

						MandatoryCodeStructItem length = (MandatoryCodeStructItem)CodeStructTableStrings.Where(x => x is MandatoryCodeStructItem)
											  .FirstOrDefault(x => (x as MandatoryCodeStructItem).VariableType == CodeStructVariableType.Length);

						if (length!=null)
							length.ItemIndex = 1;
					}

					// Each new group is appended as -, height, -, width, with both mandatory items
					// sharing index i.
					for (int i = heightCount + 1; i <= _codeStructDiametersIndex + 1; i++)
					{
						CodeStructTableStrings.Add(
							new ConstantCodeStructItem
							{
								ContentText = "-"
							});
						CodeStructTableStrings.Add(
							new MandatoryCodeStructItem
							{
								VariableType = CodeStructVariableType.Height,
								ContentText = App.LocalStr("CodeStruct_Height"),
								ItemIndex = i
							});
						CodeStructTableStrings.Add(
							new ConstantCodeStructItem
							{
								ContentText = "-"
							});
						CodeStructTableStrings.Add(
							new MandatoryCodeStructItem
							{
								VariableType = CodeStructVariableType.Length,
								ContentText = App.LocalStr("CodeStruct_Width"),
								ItemIndex = i
							});
					}
				}
			}
		}

		/// <summary>
		/// Reads units and digits from a raw element: cm gives 1, dm gives 2, anything else 0; the
		/// digits index is the first of 2, 3, 4 found, minus 1, or 0 if none is found. Example:
		/// D4mm gives units 0 and digits 3.
		/// </summary>
		private void SetDiameterDigitsAndUnits(string codeStructText)
		{
			if (codeStructText.Contains("cm"))
			{
				_heightUnitsIndex = 1;
			}
			else if (codeStructText.Contains("dm"))
			{
				_heightUnitsIndex = 2;
			}
			else
			{
				_heightUnitsIndex = 0;
			}

			if (codeStructText.Contains("2"))
			{
				_diameterDigitsIndex = 1;
			}
			else if (codeStructText.Contains("3"))
			{
				_diameterDigitsIndex = 2;
			}
			else if (codeStructText.Contains("4"))
			{
				_diameterDigitsIndex = 3;
			}
			else
			{
				_diameterDigitsIndex = 0;
			}
		}
		private void SetHeightDigitsAndUnits(string codeStructText)
		{
			if (codeStructText.Contains("cm"))
			{
				_heightUnitsIndex = 1;
			}
			else if (codeStructText.Contains("dm"))
			{
				_heightUnitsIndex = 2;
			}
			else
			{
				_heightUnitsIndex = 0;
			}

			// The digits are checked by containment, so an indexed raw string such as H2 also
			// gives index 1.
			if (codeStructText.Contains("2"))
			{
				_heightDigitsIndex = 1;
			}
			else if (codeStructText.Contains("3"))
			{
				_heightDigitsIndex = 2;
			}
			else if (codeStructText.Contains("4"))
			{
				_heightDigitsIndex = 3;
			}
			else
			{
				_heightDigitsIndex = 0;
			}
		}

		private void SetLengthDigitsAndUnits(string codeStructText)
		{
			if (codeStructText.Contains("cm"))
			{
				_lengthUnitsIndex = 1;
			}
			else if (codeStructText.Contains("dm"))
			{
				_lengthUnitsIndex = 2;
			}
			else
			{
				_lengthUnitsIndex = 0;
			}

			if (codeStructText.Contains("2"))
			{
				_lengthDigitsIndex = 1;
			}
			else if (codeStructText.Contains("3"))
			{
				_lengthDigitsIndex = 2;
			}
			else if (codeStructText.Contains("4"))
			{
				_lengthDigitsIndex = 3;
			}
			else
			{
				_lengthDigitsIndex = 0;
			}
		}

		/// <summary>
		/// The table is re-encoded and rebuilt even when the selected row is already at the top.
		/// </summary>
		private void MoveCodeStructStringUpCmdExecute()
		{
			if (_currentCodeStructTableIndex > 0)
			{
				CodeStructTableStrings.Move(_currentCodeStructTableIndex, _currentCodeStructTableIndex - 1);
				_currentCodeStructTableIndex--;
			}

			UpdateVisibleCodeStruct();
		}

		private void MoveCodeStructStringDownCmdExecute()
		{
			// Moves only when a row is selected and it is not the last one.
			if (_currentCodeStructTableIndex != -1 && !(_currentCodeStructTableIndex == CodeStructTableStrings.Count - 1))
			{
				CodeStructTableStrings.Move(_currentCodeStructTableIndex, _currentCodeStructTableIndex + 1);
				_currentCodeStructTableIndex++;
			}

			UpdateVisibleCodeStruct();
		}

		private void AddConstantCmdExecute()
		{
			// A new constant is placed at the front of the table and selected.
			ConstantCodeStructItem constantCodeStructItem = new ConstantCodeStructItem
			{
				ContentText = "#YC!#"
			};

			CodeStructTableStrings.Add(constantCodeStructItem);
			CodeStructTableStrings.Move(CodeStructTableStrings.Count - 1, 0);
			CurrentCodeStructTableIndex = 0;
			NotifyPropertyChanged("CurrentCodeStructTableIndex");
			UpdateVisibleCodeStruct();
		}

		/// <summary>
		/// Puts the shared product-code item at the front of the table.
		/// </summary>
		private void AddProductCodeCmdExecute()
		{
			CodeStructTableStrings.Add(ProductCodeCodeStructItem);
			CodeStructTableStrings.Move(CodeStructTableStrings.Count - 1, 0);
			UpdateVisibleCodeStruct();
		}

		private void RemoveProductCode()
		{
			CodeStructTableStrings.Remove(ProductCodeCodeStructItem);
			UpdateVisibleCodeStruct();
		}

		#endregion

		/// <summary>
		/// Sets the digit count from the character after the element letter, skipping one colon.
		/// Example: H:4mm reads 4 and H4mm reads 4, while D, or a non-digit such as the m in Hmm,
		/// falls back to 1.
		/// </summary>
		private static void TryPopulateLength(string structText, MandatoryCodeStructItem structItem)
		{
			if (structText.Length > 1)
			{
				string codeStructLengthText = structText.Substring(1, 1);
				if (codeStructLengthText == ":" && structText.Length > 2)
				{
					codeStructLengthText = structText.Substring(2, 1);
				}

				if (int.TryParse(codeStructLengthText, out var digits))
				{
					structItem.CodeStructDigits = digits;
					return;
				}
			}

			structItem.CodeStructDigits = 1;
		}

		/// <summary>
		/// Builds a new mandatory item with a localised label and reads its digits from rawString;
		/// the item index is kept only when it is positive and more than one diameter is
		/// configured, and the unit comes from the matching index field.
		/// </summary>
		private MandatoryCodeStructItem SetMandatoryCodeItemAttributes(CodeStructVariableType variableType,
																	   string rawString, int itemIndex = 0)
		{
			MandatoryCodeStructItem item = new MandatoryCodeStructItem();
			item.RawString = rawString;
			switch (variableType)
			{
				case CodeStructVariableType.Length:
					item.ContentText = _isRadiator ? App.LocalStr("CodeStruct_Length") : App.LocalStr("CodeStruct_Width");
					if (itemIndex > 0 && _codeStructDiametersIndex != 0)
					{
						item.ItemIndex = itemIndex;
					}

					item.Unit = (CodeStructUnit)(_isRadiator ? _lengthUnitsIndex : _heightUnitsIndex);
					TryPopulateLength(rawString, item);

					item.VariableType = CodeStructVariableType.Length;
					break;
				case CodeStructVariableType.Height:
					item.ContentText = App.LocalStr("CodeStruct_Height");
					if (itemIndex > 0 && _codeStructDiametersIndex != 0)
					{
						item.ItemIndex = itemIndex;
					}

					TryPopulateLength(rawString, item);

					item.Unit = (CodeStructUnit)_heightUnitsIndex;

					item.VariableType = CodeStructVariableType.Height;
					break;
				case CodeStructVariableType.Diameter:
					item.ContentText = App.LocalStr("CodeStruct_Diameter");
					if (itemIndex > 0 && _codeStructDiametersIndex != 0)
					{
						item.ItemIndex = itemIndex;
					}

					TryPopulateLength(rawString, item);

					item.Unit = (CodeStructUnit)_heightUnitsIndex;

					item.VariableType = CodeStructVariableType.Diameter;
					break;
			}

			return item;
		}

		/// <summary>
		/// Returns the main element and passes the compact one out. Digits of 1 are omitted, and
		/// with units 0 the unit and colon are dropped as well. Examples: H, 1, 0 gives {H} for
		/// both forms; H, 1, 1 gives {H:cm} and {Hcm}; H, 4, 0 gives {H:4mm} and {H4mm}.
		/// </summary>
		private string BuildCodeStructElement(string element, string digits, int units, out string mcrCodeStruct)
		{
			string colon = ":";
			if (digits == "1")
			{
				digits = string.Empty;
				if (units == 0)
				{
					units = -1;
					colon = string.Empty;
				}
			}

			var builderClean = new StringBuilder();
			// Doubled braces in the format string produce the literal braces around each element.
			builderClean.AppendFormat("{{{0}{1}{2}}}", element, digits, _unitDictionary[units]);
			mcrCodeStruct = builderClean.ToString();
			builderClean.Clear();

			builderClean.AppendFormat("{{{0}{1}{2}{3}}}", element, colon, digits, _unitDictionary[units]);
			return builderClean.ToString();
		}

		#endregion
	}
}

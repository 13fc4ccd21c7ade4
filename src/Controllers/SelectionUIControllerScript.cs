using UnityEngine;
using UnityEngine.UI;

using System;
using System.Reflection;

using CubedSnake.Objects;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Represents a selection user interface controller for enumeration display.
    /// </summary>
    public class SelectionUIControllerScript : MonoBehaviour
    {
        /// <summary>
        /// The full qualified name of the enumeration type to display.
        /// </summary>
        [SerializeField]
        private string enumTypeName = string.Empty;
        /// <summary>
        /// The last value of the <see cref="enumTypeName"/> used for detecting if it changed to a different value.
        /// </summary>
        private string oldEnumTypeName = string.Empty;
        /// <summary>
        /// The currently displayed value of the enumeration. Index or offset starting from <c>0</c>.
        /// </summary>
        [SerializeField]
        private uint selectionIndex;
        /// <summary>
        /// A value indicatin whether the enumeration should be circular or not.
        /// </summary>
        [SerializeField]
        private bool loopSelection;
        /// <summary>
        /// The <see cref="Text"/> <see cref="Component"/> used to display the enumeration value.
        /// </summary>
        [SerializeField]
        private Text selectionText;
        /// <summary>
        /// An optional array of <see cref="TranslationObjectScript"/> objects used for internationalization. They must match on the index or offset with the enumeration values.
        /// </summary>
        [SerializeField]
        private TranslationObjectScript[] translations;
        /// <summary>
        /// An array of names for the values of the enumeration used for display purposes.
        /// </summary>
        private string[] names;
        /// <summary>
        /// Gets or sets the currently displayed value of the enumeration. Index or offset starting from <c>0</c>.
        /// </summary>
        public uint SelectionIndex
        {
            get
            {
                return selectionIndex;
            }
            set
            {
                // Assigning the current value does nothing, not even a redraw.
                if (selectionIndex != value)
                {
                    // Allows setting the index before Start has loaded the names.
                    if (names == null)
                    {
                        UpdateEntries();
                    }
                    // Out-of-range values are ignored and the index stays, e.g. with 5 names the
                    // value 5 is rejected.
                    if (names != null && names.Length > value)
                    {
                        selectionIndex = value;
                        UpdateSelectionIndex();
                    }
                }
            }
        }
        /// <summary>
        /// Updates the display of the currently selected value of the enumeration.
        /// </summary>
        private void UpdateSelectionIndex()
        {
            if (selectionText != null)
            {
                string value = string.Empty;
                if (names != null && names.Length > selectionIndex)
                {
                    // Translations shorter than names fall back to raw names, e.g. 3 translations
                    // and 5 names show raw names for indices 3 and 4.
                    value = translations != null ? translations.Length > selectionIndex ? translations[selectionIndex].ToString() : names[selectionIndex] : names[selectionIndex];
                }
                selectionText.text = value;
            }
        }
        /// <summary>
        /// Updates the name entries from the enumeration.
        /// </summary>
        public void UpdateEntries()
        {
            // Reloads only when the type name changed since the last load; otherwise the call just
            // redraws the current entry.
            if (enumTypeName != oldEnumTypeName)
            {
                oldEnumTypeName = enumTypeName;
                names = null;
                // A new enumeration always starts at its first value.
                selectionIndex = 0;
                if (selectionText != null)
                {
                    selectionText.text = string.Empty;
                }

                try
                {
                    // Searches only the executing assembly, so the name must be
                    // namespace-qualified and nested types use '+'.
                    Type type = Assembly.GetExecutingAssembly().GetType(enumTypeName);
                    if (type == null)
                    {
                        Debug.LogError("\"" + enumTypeName + "\" is not a type.");
                    }
                    else
                    {
                        if (type.IsEnum)
                        {
                            names = Enum.GetNames(type);
                            if (names == null)
                            {
                                Debug.LogError("\"" + enumTypeName + "\" has no enumerator items.");
                            }
                            else
                            {
                                if (names.Length > 0)
                                {
                                    if (selectionText != null)
                                    {
                                        // Same fallback as UpdateSelectionIndex: the first
                                        // translation if any exist, otherwise the raw first name.
                                        selectionText.text = translations != null ? translations.Length > 0 ? translations[0].ToString() : names[0] : names[0];
                                    }
                                }
                                else
                                {
                                    Debug.LogError("\"" + enumTypeName + "\" has no enumerator items.");
                                }
                            }
                        }
                        else
                        {
                            Debug.LogError("\"" + enumTypeName + "\" is not an enumerator type.");
                        }
                    }
                }
                catch (Exception e)
                {
                    // On any failure names stays null, so incrementing and decrementing do
                    // nothing.
                    Debug.LogError(e);
                }
            }

            // Always redraws, so changed translations show even when the type name is unchanged.
            UpdateSelectionIndex();
        }
        /// <summary>
        /// Decrements the currently displayed enumeration value to the previous one.
        /// </summary>
        public void DecrementSelection()
        {
            if (names != null && names.Length > 0)
            {
                // The index is unsigned, so this means zero; without looping it stays at the first
                // value.
                if (selectionIndex <= 0)
                {
                    if (loopSelection)
                    {
                        SelectionIndex = (uint)(names.Length - 1);
                    }
                }
                else
                {
                    // Goes through the setter; the index is above zero here, so it cannot wrap
                    // around.
                    --SelectionIndex;
                }
            }
        }
        /// <summary>
        /// Increments the currently displayed enumeration value to the next one.
        /// </summary>
        public void IncrementSelection()
        {
            if (names != null && names.Length > 0)
            {
                // Without looping, the index stays on the last value.
                if (selectionIndex >= names.Length - 1)
                {
                    if (loopSelection)
                    {
                        SelectionIndex = 0;
                    }
                }
                else
                {
                    ++SelectionIndex;
                }
            }
        }
        /// <summary>
        /// Called at the beginning of the game.
        /// </summary>
        private void Start()
        {
            // Loads the enumeration named in the inspector and shows the selected entry.
            UpdateEntries();
        }
    }
}

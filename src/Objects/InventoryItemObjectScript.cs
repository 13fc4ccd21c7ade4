/*
 * Asset describing a shop item: translated title and description, price, icon and type, plus the
 * skin material, colour, animation name and particle effect with its timing values. CompareTo
 * orders items by title text, then by description, and places a null item first.
 */
using System;
using UnityEngine;

namespace CubedSnake.Objects
{
  [CreateAssetMenu(fileName = "InventoryItem", menuName = "CubedSnake/InventoryItem")]
  public class InventoryItemObjectScript : ScriptableObject, IComparable<InventoryItemObjectScript>
  {
    [SerializeField] TranslationObjectScript title;
    [SerializeField] TranslationObjectScript description;
    [SerializeField] uint price;
    [SerializeField] Sprite icon;
    [SerializeField] EInventoryItemType type;
    [SerializeField] Material skinMaterial;
    [SerializeField] Color materialColor;
    [SerializeField] string animationName;
    [SerializeField] GameObject particleSystemAsset;
    /// <summary>
    /// Range limits inspector input to 0–100 only. Code reading these getters can still receive any
    /// float set another way.
    /// </summary>
    [Range(0f, 100f)]
    [SerializeField] float particleSystemLifetime;
    [Range(0f, 100f)]
    [SerializeField] float particleSystemDelay;
    [Range(0f, 100f)]
    [SerializeField] float particleSystemChainDelay;

    public string Title
    {
      get
      {
        return (title != null) ? title.ToString() : string.Empty;
      }
    }

    public string Description
    {
      get
      {
        return (description != null) ? description.ToString() : string.Empty;
      }
    }

    public uint Price
    {
      get
      {
        return price;
      }
    }

    public string PriceText
    {
      get
      {
        // For a price of 250 this gives "250 C".
        return price + " C";
      }
    }

    public Sprite Icon
    {
      get
      {
        return icon;
      }
    }

    public EInventoryItemType Type
    {
      get
      {
        return type;
      }
    }

    public Material SkinMaterial
    {
      get
      {
        return skinMaterial;
      }
    }

    public Color MaterialColor
    {
      get
      {
        return materialColor;
      }
    }

    public string AnimationName
    {
      get
      {
        // A null name becomes an empty string and is stored, so later reads skip the check.
        if(animationName == null)
        {
          animationName = string.Empty;
        }

        return animationName;
      }
    }

    public GameObject ParticleSystemAsset
    {
      get
      {
        return particleSystemAsset;
      }
    }

    public float ParticleSystemLifetime
    {
      get
      {
        return particleSystemLifetime;
      }
    }

    public float ParticleSystemDelay
    {
      get
      {
        return particleSystemDelay;
      }
    }

    public float ParticleSystemChainDelay
    {
      get
      {
        return particleSystemChainDelay;
      }
    }

    public int CompareTo(InventoryItemObjectScript other)
    {
      // A null other keeps 1, placing this item after it.
      int comparison = 1;

      if(other != null)
      {
        // string.CompareTo compares with the current culture. Titles are translated text, so the
        // order can change with language and locale.
        comparison = Title.CompareTo(other.Title);

        if(comparison == 0)
        {
          comparison = Description.CompareTo(other.Description);
        }
      }

      return comparison;
    }
  }
}

/*
 * Holds the list of color palettes and copies the chosen one into one current palette, which the
 * getters read from. It also keeps the chosen palette's name and the unlock flags in PlayerPrefs.
 * Awake restores the saved choice by name. Start then loads the unlock flags and orders the array
 * by cost, so the name, not the index, is what carries over between launches.
 */
using System;
using UnityEngine;

public class PaletteManager : MonoBehaviour
{

  public ColorPallete[] palletes;
  
  public ColorPallete curPallete;
  public int curPaletteIndex;

  void Awake()
  {
    // Falls back to the first palette's name when nothing is saved, and NameToInt turns an unknown
    // name into index 0 as well.
    SwitchPalette(NameToInt(PlayerPrefs.GetString("curPaletteName", palletes[0].name)));
  }

  void Start()
  {
    LoadUnlocks();
    SortByCost();
  }

  public Color GetMainColor() {
    return curPallete.mainColor;
  }
  public Color GetBackgroundColor() {
    return curPallete.backgroundColor;
  }
  public Color GetHighlightColor() {
    return curPallete.highlightColor;
  }
  public Color GetHazardColor() {
    return curPallete.hazardColor;
  }
  public Color GetMiscColor() {
    return curPallete.miscColor;
  }
  public Sprite GetPlayerSprite() {
    return curPallete.playerSprite;
  }

  /// <summary>
  /// Copies each field into curPallete rather than swapping the reference, then saves the name so
  /// Awake can find it next launch; the unlocked flag is not copied.
  /// </summary>
  public void SwitchPalette(int pal) {
    curPallete.mainColor = palletes[pal].mainColor;
    curPallete.backgroundColor = palletes[pal].backgroundColor;
    curPallete.highlightColor = palletes[pal].highlightColor;
    curPallete.hazardColor = palletes[pal].hazardColor;
    curPallete.miscColor = palletes[pal].miscColor;
    curPallete.playerSprite = palletes[pal].playerSprite;
    curPallete.name = palletes[pal].name;
    curPallete.cost = palletes[pal].cost;
    curPaletteIndex = pal;
    PlayerPrefs.SetString("curPaletteName", curPallete.name);
    PlayerPrefs.Save();
  }

  public void UnlockPalette(int index) {
    palletes[index].unlocked = true;
    SaveUnlocks();
  }

  public void LoadUnlocks() {
    for (int i = 0; i < palletes.Length; i++) {
      // Keys are "pal" plus the palette name, so renaming a palette loses its saved unlock.
      if (PlayerPrefs.GetInt("pal" + palletes[i].name, 0) == 1) {
        palletes[i].unlocked = true;
      }
    }
  }

  public void SaveUnlocks() {
    for (int i = 0; i < palletes.Length; i++) {
      // Only ever writes 1; a palette whose flag is false here keeps whatever key it already has.
      if (palletes[i].unlocked) {
        PlayerPrefs.SetInt("pal" + palletes[i].name, 1);
      }
    }
    PlayerPrefs.Save();
  }

  public int NameToInt(string name) {
    for (int i = 0; i < palletes.Length; i++) {
      if (palletes[i].name == name) {
        return i;
      }
    }
    return 0;
  }

  /// <summary>
  /// Bubble sort into ascending cost: passes repeat until one makes no swap, and equal costs are
  /// never swapped, so their order stays. For example, costs 50,0,20 become 0,20,50 in one swapping
  /// pass, followed by one clean pass.
  /// </summary>
  void SortByCost() {
    bool swapCompleted;
    do {
      swapCompleted = false;
      for (int i = 0; i < palletes.Length - 1; i++)

      {
        //swap numbers
        if (palletes[i].cost > palletes[i + 1].cost) {
          ColorPallete temp = palletes[i + 1];
          palletes[i + 1] = palletes[i];
          palletes[i] = temp;
          swapCompleted = true;
        }
      }
    } while (swapCompleted);
  }

  public int GetHowManyPalettesUnlocked() {
    int howManyUnlocked = 0;
    for (int i = 0; i < palletes.Length; i++) {
      if (palletes[i].unlocked) {
        howManyUnlocked++;
      }
    }
    return howManyUnlocked;
  }

  public int GetTotalPalettes() {
    return palletes.Length;
  }

}

[System.Serializable]
public class ColorPallete {
  public string name;
  public Color mainColor;
  public Color backgroundColor;
  public Color highlightColor;
  public Color hazardColor;
  public Color miscColor;
  public Sprite playerSprite;
  public int cost;
  public bool unlocked;
}

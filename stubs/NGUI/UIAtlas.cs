// Stand-in for NGUI's UIAtlas: the object an atlas prefab carries. With no textures it only
// holds the names of the sprites it offers.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] List<string> mSprites = new List<string>();
}

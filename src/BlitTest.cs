/*
 * Copies the sprite's texture into a new texture, stamps the top texture over its bottom-left
 * corner (Unity's pixel origin), and swaps the result in as the renderer's sprite.
 */
using UnityEngine;

public class BlitTest : MonoBehaviour
{
  public Texture2D top;

  // Use this for initialization
  void Start()
  {
    Texture2D tex = GetComponent<SpriteRenderer>().sprite.texture;
    Texture2D newTex = new Texture2D(tex.width, tex.height);
    newTex.SetPixels(tex.GetPixels());
    newTex.SetPixels(0, 0, top.width, top.height, top.GetPixels());
    newTex.Apply();
    Sprite sprite = Sprite.Create(newTex, new Rect(0, 0, newTex.width, newTex.height), Vector2.zero);
    GetComponent<SpriteRenderer>().sprite = sprite;
  }
}

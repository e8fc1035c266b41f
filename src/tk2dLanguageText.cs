/*
 * Fills a tk2dTextMesh with localised text. On Awake it asks LanguageProvider for the text under
 * m_key, and the callback writes the result to the mesh.
 */
using ZalviZo;
using UnityEngine;
using Utilities.SingletonPattern;

public class tk2dLanguageText : MonoBehaviour
{

  [SerializeField, NamedText]
  private string m_key;

  [SerializeField]
  private tk2dTextMesh m_textMesh;

  // Use this for initialization
  void Awake()
  {
    if (m_textMesh == null)
    {
      m_textMesh = GetComponent<tk2dTextMesh>();
    }

    SingletonManager.Get<LanguageProvider>().GetNamedText(m_key, GotText);
  }

  void GotText(string result)
  {
    // The callback may arrive after this object is destroyed, and Unity's this != null check then
    // skips the write.
    if (this != null && m_textMesh != null)
    {
      m_textMesh.text = result;
    }
  }
}

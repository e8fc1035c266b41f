/*
 * Asset holding the list of languages and the named export sets, each set listing what it exports.
 */
using UnityEngine;

public class LocalisationExportSettings : ScriptableObject
{

    [SerializeField]
    public string[] m_languages;

    [SerializeField]
    public ExportSetting[] m_exportSettings;

    [System.Serializable]
    public class ExportSetting
    {

        [SerializeField]
        public string m_exportName;

        [SerializeField]
        public string[] m_toExport;
    }


}

/*
 * Editable data object holding an image asset and a premultiply-alpha flag, and returning that
 * asset cast to a Unity texture.
 */
using DataEditor;
using UnityEngine;

namespace EngineData
{
    public class ImageData : EditableDataObject
    {
        public EditableDataObjectAsset  m_imageAsset;
        public bool                     m_premultiplyAlpha;

        override public bool Registerable { get { return true; } }

        public Texture GetAsTexture()
        {
            return m_imageAsset.m_asset as Texture;
        }

    }
}

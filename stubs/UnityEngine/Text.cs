// Stand-in for Unity 4's text pieces (Font, TextMesh, GUIText, TextAnchor): own code; nothing is drawn, they keep what the game sets.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
    }

    // A font asset (a blank placeholder here): it has no glyph table, so it takes every character.
    public class Font : Object
    {
        Material mMaterial;

        public Material material
        {
            get { if (mMaterial == null) mMaterial = new Material(); return mMaterial; }
            set { mMaterial = value; }
        }

        /// <summary>
        /// HasCharacter is always true here; Unity answers from the font's characters.
        /// </summary>
        public bool HasCharacter(char c) { return true; }
    }

    // 3D text; its MeshRenderer (the object's renderer) shows it.
    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
        public Font font;
    }

    public class GUIText : Behaviour
    {
        Material mMaterial;

        public string text = "";

        public Material material
        {
            get { if (mMaterial == null) mMaterial = new Material(); return mMaterial; }
            set { mMaterial = value; }
        }
    }
}

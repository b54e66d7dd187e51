// Stand-in for Unity's Rect: own code, members the game calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        float mX;
        float mY;
        float mWidth;
        float mHeight;

        public Rect(float left, float top, float width, float height) { mX = left; mY = top; mWidth = width; mHeight = height; }

        public float x { get { return mX; } set { mX = value; } }
        public float y { get { return mY; } set { mY = value; } }
        public float width { get { return mWidth; } set { mWidth = value; } }
        public float height { get { return mHeight; } set { mHeight = value; } }

        // Setting a min moves that edge only; the opposite edge stays.
        public float xMin { get { return mX; } set { float old = xMax; mX = value; mWidth = old - mX; } }
        public float yMin { get { return mY; } set { float old = yMax; mY = value; mHeight = old - mY; } }
        public float xMax { get { return mX + mWidth; } set { mWidth = value - mX; } }
        public float yMax { get { return mY + mHeight; } set { mHeight = value - mY; } }

        public Vector2 center
        {
            get { return new Vector2(mX + mWidth / 2f, mY + mHeight / 2f); }
            set { mX = value.x - mWidth / 2f; mY = value.y - mHeight / 2f; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.mX == b.mX && a.mY == b.mY && a.mWidth == b.mWidth && a.mHeight == b.mHeight;
        }

        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public override bool Equals(object other) { return other is Rect && this == (Rect)other; }

        /// <summary>
        /// HashCode.Combine draws on a seed chosen per process, so these hash values change from
        /// run to run, unlike Unity, whose Rect hash is built from the four float hashes alone and
        /// repeats across runs.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(mX, mY, mWidth, mHeight); }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + mX.ToString("F2", c) + ", y:" + mY.ToString("F2", c) + ", width:" + mWidth.ToString("F2", c) + ", height:" + mHeight.ToString("F2", c) + ")";
        }
    }
}

/*
 * Static 2D geometry helpers used for peg and ball collisions and for rotating positions about the
 * board centre. They cover overlap tests, normalising that tolerates zero vectors, midpoints,
 * reflection, and point-in-quad tests.
 */
using System;
using System.Windows;
using SilverArcade.SilverSprite;

namespace SilverlightIceBreakers
{
    class MyMathHelper
    {
        public static float NormalizedDot(Vector2 a, Vector2 b)
        {
            // Returns 0 for a zero vector, avoiding a normalise of zero length.
            if(a.Equals(Vector2.Zero) || b.Equals(Vector2.Zero))
            {
                return 0.0f;
            }

            a.Normalize();
            b.Normalize();
            return Vector2.Dot(a, b);
        }

        public static Vector2 SafeNormalize(Vector2 toNormal)
        {
            if(toNormal.Equals(Vector2.Zero))
            {
                return toNormal;
            }
            else
                return Vector2.Normalize(toNormal);
        }

        public static Vector2 GetHalfway(Vector2 p1, Vector2 p2)
        {
            // Midpoint, for example (0,0) and (4,2) give (2,1).
            return (p1 + p2) * new Vector2(0.5f, 0.5f);
        }

        public static bool CircleRectangleCollision(Vector2 center, float radius, Rectangle boundary)
        {
            // Treats the circle as its bounding square, rounded to whole pixels, so near-corner
            // misses still count as hits.
            int x = (int)System.Math.Round(center.X-radius);
            int y = (int)System.Math.Round(center.Y-radius);

            return boundary.Intersects(new Rectangle(x, y,
                (int)System.Math.Round(radius * 2.0f), (int)System.Math.Round(radius * 2.0f)));
        }

        public static bool CircleLineCollision(Vector2 center, float radius, Vector2 A, Vector2 B)
        {
            Vector2 ABnorm = B - A;
            ABnorm.Normalize();

            // Because AB is unit length, a is 1 and each root t is a distance along the line from
            // A. A hit needs a root strictly between 0 and the length of AB.
            float a = Vector2.Dot(ABnorm, ABnorm);
            float b = Vector2.Dot(2 * ABnorm, A - center);
            float c = Vector2.Dot(A - center, A - center) - radius * radius;

            //Use Quadratic Formula(yay!) to solve for the positive time when the circle line first hits
            float d = b * b - 4 * a * c;
            if(d >= 0)
            {
                float t1 = (-b + (float)System.Math.Sqrt(d)) / (2 * a);
                float t2 = (-b - (float)System.Math.Sqrt(d)) / (2 * a);
                float distanceAB = Vector2.Distance(A, B);
                return (t1 > 0 && t1 < distanceAB || t2 > 0 && t2 < distanceAB);
            }
            return false;
        }

        public static bool SameSide(Vector2 p1, Vector2 p2, Vector2 a, Vector2 b)
        {
            Vector3 A = new Vector3(a.X, a.Y, 0);
            Vector3 B = new Vector3(b.X, b.Y, 0);
            Vector3 P1 = new Vector3(p1.X, p1.Y, 0);
            Vector3 P2 = new Vector3(p2.X, p2.Y, 0);

            Vector3 cp1 = Vector3.Cross(B - A, P1 - A);
            Vector3 cp2 = Vector3.Cross(B - A, P2 - A);
            // Compares the z parts of the cross products. A result of 0, a point lying on the
            // line, counts as the same side.
            return Vector3.Dot(cp1, cp2) >= 0;
        }

        public static bool PointInsideRectangle(Vector2 P, Vector2 A, Vector2 B, Vector2 C, Vector2 D)
        {
            // Expects A, B, C, D in order around a convex shape. P is inside when it lies on the
            // same side of every edge as the vertex opposite that edge.
            return (SameSide(P, C, A, B) && SameSide(P, D, B, C) 
                && SameSide(P, A, C, D) && SameSide(P, B, D, A));
        }

        public static bool CircleCircleCollision(Vector2 center1, float radius1, 
            Vector2 center2, float radius2)
        {
            // Squared distances avoid a square root. Exact touching counts as a collision.
            return Vector2.DistanceSquared(center1, center2) <= 
                (radius1 + radius2) * (radius1 + radius2);
        }

        public static bool CirclePointCollision(Vector2 center, float radius, Vector2 point)
        {
            return Vector2.DistanceSquared(center, point) <= radius * radius;
        }

        public static Vector2 MoveDegrees(float degrees, Vector2 P)
        {
            float x = P.X;
            float y = P.Y;

            float rads = MathHelper.ToRadians(degrees);
            float r = (P - Physics.DEFAULT_BOARD_CENTER).Length();

            // A point at the centre has no angle and is returned unchanged, which also avoids
            // dividing by zero in the Acos.
            if (r < 0.00001 && r > -0.00001)
            {
                return P; //creates a range of error
            }

            float theta = (float)Math.Acos((x - Physics.DEFAULT_BOARD_CENTER.X) / r);
            if (y < Physics.DEFAULT_BOARD_CENTER.Y)
            {
                // Acos only covers 0 to pi, so points above the centre are mapped to pi to 2pi.
                // With screen y growing downward, positive degrees turn clockwise: centre +
                // (100,0) rotated 90 ends at centre + (0,100).
                theta = (float)(2 * Math.PI) - theta;
            }

            float newTheta = theta + rads;
            float xN = (float)Math.Cos(newTheta) * r + Physics.DEFAULT_BOARD_CENTER.X;
            float yN = (float)Math.Sin(newTheta) * r + Physics.DEFAULT_BOARD_CENTER.Y;
            return new Vector2(xN, yN);
        }


        public static Vector2 Reflect(Vector2 vector, Vector2 normal)
        {
            Vector2 ret = new Vector2();
            // Assumes normal has unit length. For example, v=(3,-4) and n=(0,1) give val=-4 and a
            // result of (3,4).
            float val = vector.X * normal.X + vector.Y * normal.Y;
            ret.X = vector.X - 2 * val * normal.X;
            ret.Y = vector.Y - 2 * val * normal.Y;
            return ret;
        }
    }
}

/*
 * Static 2D helpers: Rotate turns a point about a centre with a rotation matrix applied through
 * MatrixMulPoint2D, and AngleVecVec gives the angle between two vectors in whole degrees. The
 * private constructor keeps the class from being instantiated.
 */
using System;
using System.Drawing;

namespace ObdaRa.Coach.Drawing {
  /// <summary>
  /// Class for mathematical computings
  /// </summary>
  public class DrawMath {
    private DrawMath() {
    }

    #region Methods (4)
    //public Methods (2)

    /// <summary>
    /// Rotate Point around middle
    /// </summary>
    /// <param name="middlePoint">middlePoint for rotation</param>
    /// <param name="ptToRotate">Point to rotate</param>
    /// <param name="angle">angle of rotation</param>
    public static PointF Rotate(PointF middlePoint, PointF ptToRotate, float angle)
    {
        PointF newPoint = new PointF(0, 0);
        // Computes R·p − R·m + m, which applies R to p − m and shifts back; the angle is in
        // radians. Example: m (0,0), p (1,0), angle π/2 gives x = cos·1 + sin·0 = 0 and y = −sin·1
        // = −1, so the result is (0,−1).
        newPoint.X += MatrixMulPoint2D(RotateMatrix(angle), ptToRotate).X - MatrixMulPoint2D(RotateMatrix(angle), middlePoint).X + middlePoint.X;
        newPoint.Y += MatrixMulPoint2D(RotateMatrix(angle), ptToRotate).Y - MatrixMulPoint2D(RotateMatrix(angle), middlePoint).Y + middlePoint.Y;
        return newPoint;
    }

    //protected Methods (2)

    /// <summary>
    /// Matrix multiplikation (R * P)
    /// </summary>
    /// <param name="matrix">matrix</param>
    /// <param name="ptToMul">Point to multiply</param>
    protected static PointF MatrixMulPoint2D(float[,] matrix, PointF ptToMul)
    {
        PointF pt = new PointF(0, 0);
        // Reads the matrix column-wise: X uses [0,0] and [1,0], Y uses [0,1] and [1,1]. With
        // RotateMatrix this yields x·cos a + y·sin a and −x·sin a + y·cos a.
        pt.X = matrix[0, 0] * ptToMul.X + matrix[1, 0] * ptToMul.Y;
        pt.Y = matrix[0, 1] * ptToMul.X + matrix[1, 1] * ptToMul.Y;
        return pt;
    }

    protected static float[,] RotateMatrix(float angle)
    {
        float[,] matrix = new float[2, 2];
        matrix[0, 0] = (float)Math.Cos(angle);
        matrix[0, 1] = -(float)Math.Sin(angle);
        matrix[1, 0] = (float)Math.Sin(angle);
        matrix[1, 1] = (float)Math.Cos(angle);
        return matrix;
    }

    /// <summary>
    /// compute the winkle between 2 vectors
    /// </summary>
    /// <returns>the winkle between the vectors</returns>
    public static double AngleVecVec(PointF vector1, PointF vector2)
    {
        // Uses cos θ = (v1·v2)/(|v1||v2|); for example, (1,0) and (0,1) give 0/1, and acos 0 =
        // π/2, which becomes 90. A zero-length vector gives 0/0, which makes the result NaN.
        double vecvec = vector1.X * vector2.X + vector1.Y * vector2.Y;
        double longvecvec = Math.Sqrt(Math.Pow(vector1.X, 2) + Math.Pow(vector1.Y, 2)) * Math.Sqrt(Math.Pow(vector2.X, 2) + Math.Pow(vector2.Y, 2));

        double div = vecvec / longvecvec;
        if (div < -1d || div > 1d)
        {
            div = Math.Max(-1d, Math.Min(1d, div));
        }

        // The angle is converted from radians to degrees and rounded to a whole number between 0
        // and 180.
        return Math.Round((Math.Acos(div) * 180.0) / Math.PI);
    }
    #endregion Methods
}
}

/*
 * Holds a 2D affine transform as a 3x3 matrix applied to row vectors [p q 1], built by composing
 * translation, scale, rotation or 3x2 steps onto the current matrix. Each Add method multiplies on
 * the right, then recomputes the cached inverse, so Forward and Inverse stay matched; Init resets
 * both to identity.
 */
using System;
using Mapack;

namespace QUADG
{
    public class Affine
    {
        /// <summary>
        /// Row-vector convention: translation sits in the bottom row and a point maps as [p q 1] *
        /// A.
        /// </summary>
        private Matrix A;
        private Matrix Ainv;

        public Affine()
        {
            A = new Matrix(3, 3);
            Ainv = new Matrix(3, 3);
            Init();
        }

        public void AddTranslation(double ptrans, double qtrans)
        {
            Matrix T = new Matrix(3, 3);
            T[0, 0] = 1.0; T[0, 1] = 0.0; T[0, 2] = 0.0;
            T[1, 0] = 0.0; T[1, 1] = 1.0; T[1, 2] = 0.0;
            T[2, 0] = ptrans; T[2, 1] = qtrans; T[2, 2] = 1.0;
            // Right-multiplying applies this step after all earlier ones; scale 2 then translation
            // (1,0) maps p=3 to 7, not 8.
            this.A = this.A * T;
            this.Ainv = this.A.Inverse;
        }

        public void AddScale(double pscale, double qscale)
        {
            Matrix S = new Matrix(3, 3);
            S[0, 0] = pscale; S[0, 1] = 0.0; S[0, 2] = 0.0;
            S[1, 0] = 0.0; S[1, 1] = qscale; S[1, 2] = 0.0;
            S[2, 0] = 0.0; S[2, 1] = 0.0; S[2, 2] = 1.0;
            this.A = this.A * S;
            this.Ainv = this.A.Inverse;
        }

        public void AddRotation(double theta)
        {
            Matrix R = new Matrix(3, 3);
            // Theta is in degrees; at 90 the cosine (about 6e-17) is snapped to zero below, so
            // (1,0) maps to (0,1), counterclockwise.
            double rad = (Math.PI * theta) / 180.0;
            double ct = Math.Cos(rad);
            double st = Math.Sin(rad);

            // be careful here
            // numerical stability issues with sin & cos functions
            ct = Math.Abs(ct) < 1e-10 ? 0.0 : ct;
            st = Math.Abs(st) < 1e-10 ? 0.0 : st;

            R[0, 0] = ct; R[0, 1] = st; R[0, 2] = 0.0;
            R[1, 0] = -st; R[1, 1] = ct; R[1, 2] = 0.0;
            R[2, 0] = 0.0; R[2, 1] = 0.0; R[2, 2] = 1.0;
            this.A = this.A * R;
            this.Ainv = this.A.Inverse;
        }

        // this is a 3x2 transform
        public void AddM(Matrix M)
        {
            // Only the first two columns of M are read; extra columns are ignored and the third
            // column becomes 0, 0, 1.
            if (M.Rows != 3 || M.Columns < 2)
            {
                throw (new ArgumentException("Need 3x2 matrix for AddM"));
            }
            Matrix MM = new Matrix(3, 3);
            MM[0, 0] = M[0, 0]; MM[0, 1] = M[0, 1]; MM[0, 2] = 0.0;
            MM[1, 0] = M[1, 0]; MM[1, 1] = M[1, 1]; MM[1, 2] = 0.0;
            MM[2, 0] = M[2, 0]; MM[2, 1] = M[2, 1]; MM[2, 2] = 1.0;
            this.A = this.A * MM;
            this.Ainv = this.A.Inverse;
        }

        public void Init()
        {
            // reset to identity transform
            this.A[0, 0] = 1.0; this.A[0, 1] = 0.0; this.A[0, 2] = 0.0;
            this.A[1, 0] = 0.0; this.A[1, 1] = 1.0; this.A[1, 2] = 0.0;
            this.A[2, 0] = 0.0; this.A[2, 1] = 0.0; this.A[2, 2] = 1.0;
            // The identity is its own inverse, so no inversion is needed.
            this.Ainv = this.A;
        }

        public void Forward(double p, double q, out double r, out double s)
        {
            // compute r = pA[0,0] + qA[1,0] + A[2,0]
            // compute s = pA[0,1] + qA[1,1] + A[2,1]
            r = p * this.A[0, 0] + q * this.A[1, 0] + this.A[2, 0];
            s = p * this.A[0, 1] + q * this.A[1, 1] + this.A[2, 1];
        }

        /// <summary>
        /// Same formula as Forward but with the cached inverse, undoing every step added since
        /// Init.
        /// </summary>
        public void Inverse(double p, double q, out double r, out double s)
        {
            r = p * this.Ainv[0, 0] + q * this.Ainv[1, 0] + this.Ainv[2, 0];
            s = p * this.Ainv[0, 1] + q * this.Ainv[1, 1] + this.Ainv[2, 1];
        }
    }
}

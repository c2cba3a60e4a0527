// Stand-in for the Mapack matrix library: only the members this program calls, with the
// arithmetic handed on to MathNet.Numerics.
using System;
using MathNet.Numerics.LinearAlgebra;

namespace Mapack
{
    /// <summary>
    /// A dense matrix of doubles, indexed [row, column] from zero.
    /// </summary>
    public class Matrix
    {
        internal readonly Matrix<double> M;

        public Matrix(int rows, int columns)
        {
            M = Matrix<double>.Build.Dense(rows, columns);
        }

        internal Matrix(Matrix<double> m)
        {
            M = m;
        }

        public double this[int row, int column]
        {
            get { return M[row, column]; }
            set { M[row, column] = value; }
        }

        public int Rows { get { return M.RowCount; } }

        public int Columns { get { return M.ColumnCount; } }

        public double Determinant { get { return M.Determinant(); } }

        /// <summary>
        /// Throws when the matrix is singular, as callers catch that case.
        /// </summary>
        public Matrix Inverse
        {
            get
            {
                if (M.Determinant() == 0.0)
                    throw new InvalidOperationException("Matrix is singular.");
                return new Matrix(M.Inverse());
            }
        }

        /// <summary>
        /// Solves this * X = rhs; least squares when the matrix is not square.
        /// </summary>
        public Matrix Solve(Matrix rhs)
        {
            return new Matrix(M.Solve(rhs.M));
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(a.M * b.M);
        }
    }

    /// <summary>
    /// Singular value decomposition A = U S V', used for least-squares solutions.
    /// </summary>
    public class SingularValueDecomposition
    {
        private readonly MathNet.Numerics.LinearAlgebra.Factorization.Svd<double> svd;
        private readonly int rows, columns;

        public SingularValueDecomposition(Matrix value)
        {
            rows = value.Rows;
            columns = value.Columns;
            svd = value.M.Svd(true);
        }

        /// <summary>
        /// Least-squares solution of A x = b, also when A is rank deficient: singular values
        /// below the tolerance are left out, and their count is the nullity.
        /// </summary>
        public Matrix Solve(Matrix b, out int rank, out int nullity)
        {
            Vector<double> s = svd.S;
            double tolerance = Math.Max(rows, columns) * (s.Count > 0 ? s[0] : 0.0) * 1.1102230246251565E-16 * 2;
            Matrix<double> ub = svd.U.TransposeThisAndMultiply(b.M);
            Matrix<double> w = Matrix<double>.Build.Dense(columns, b.Columns);
            rank = 0;
            for (int i = 0; i < s.Count; i++)
            {
                if (s[i] <= tolerance)
                    continue;
                rank++;
                for (int j = 0; j < b.Columns; j++)
                    w[i, j] = ub[i, j] / s[i];
            }
            nullity = columns - rank;
            return new Matrix(svd.VT.TransposeThisAndMultiply(w));
        }
    }
}

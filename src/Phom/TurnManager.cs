/*
 * Tracks whose turn it is among a fixed number of seats numbered from 0, wrapping around with
 * modulo arithmetic. NextTurn changes the stored turn; the GetPrevTurn and GetNextTurn overloads
 * only compute neighbours.
 */
using UnityEngine;

namespace Phom
{
    public class TurnManager
    {
        /// <summary>
        /// A shared default manager with four seats, starting at seat 0.
        /// </summary>
        public static TurnManager Instance = new TurnManager();

        public TurnManager()
        {
            _soNguoiChoi = 4;
            _nguoiChoiDauTien = 0;
            _currentTurn = _nguoiChoiDauTien;
        }
        public TurnManager(int soNguoiChoi, int nguoiChoiDauTien)
        {
            _soNguoiChoi = soNguoiChoi;
            _nguoiChoiDauTien = nguoiChoiDauTien;
            _currentTurn = nguoiChoiDauTien;
        }

        public int NextTurn()
        {
            // Wraps to seat 0 after the last seat; with 4 seats, 3 becomes 0.
            _currentTurn = (_currentTurn + 1) % _soNguoiChoi;

            return GetCurrentTurn();
        }
        public int GetPrevTurn(int luotHienTai)
        {
            // Adding the seat count before subtracting keeps the result non-negative: with 4
            // seats, from seat 0 this gives (0 + 4 - 1) % 4 = 3.
            return (luotHienTai + _soNguoiChoi - 1) % _soNguoiChoi;
        }
        public int GetNextTurn(int luotHienTai)
        {
            return (luotHienTai + 1) % _soNguoiChoi;
        }


        public int GetPrevTurn()
        {
            return (_currentTurn + _soNguoiChoi - 1) % _soNguoiChoi;
        }
        public int GetNextTurn()
        {
            return (_currentTurn + 1) % _soNguoiChoi;
        }

        public int GetCurrentTurn()
        {
            return _currentTurn;
        }

        private int _soNguoiChoi;
        private int _nguoiChoiDauTien;
        private int _currentTurn;
    }
}

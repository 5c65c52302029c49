/*
 * Flags filter in which 1 | 2 = 3 selects appointments both with and without expenses; no member
 * has the value zero.
 */
using System;

namespace TORRINOR.Mobile.Domain.Models.Expenses
{
    [Flags]
    public enum ExpenseFilterEnum
    { 
        WithExpenses = 1,
        WithoutExpenses = 2
    }
}

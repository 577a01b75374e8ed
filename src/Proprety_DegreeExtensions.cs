/*
 * Turns a Proprety_Degree grade into its display label, writing each _plus member as the letter
 * followed by a plus sign.
 */
using UnityEngine;


public static class Proprety_DegreeExtensions
{
    public static string ToFriendlyString(this Proprety_Degree me)
    {
        // Any value not listed below, such as an integer cast that matches no member, is shown as
        // E.
        switch (me)
        {
            case Proprety_Degree.D:
                return "D";
            case Proprety_Degree.D_plus:
                return "D+";
            case Proprety_Degree.C:
                return "C";
            case Proprety_Degree.C_plus:
                return "C+";
            case Proprety_Degree.B:
                return "B";
            case Proprety_Degree.B_plus:
                return "B+";
            case Proprety_Degree.A:
                return "A";
            case Proprety_Degree.A_plus:
                return "A+";
            case Proprety_Degree.S:
                return "S";
            default:
                return "E";
        }
    }
}

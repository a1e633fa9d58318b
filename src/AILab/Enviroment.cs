/*
 * Declares an empty class with no members or behavior.
 */
using UnityEngine;
namespace AILab
{
    public class Enviroment
    {

    }
}

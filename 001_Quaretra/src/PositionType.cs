/*
 * Three position kinds, vocal, dance and rhythm, numbered 0 to 2.
 */
using UnityEngine;

namespace Quaretra
{
    public enum PositionType
    {
        VOCAL,
        DANCE,
        RHYTHM,
    };
}

using UnityEngine;
using Geom2d;
using Pathfinding;

#pragma warning disable 0169 

namespace NewAI
{
}

// Stand-in for Voxel Busters' EnumMaskField inspector attribute (VoxelBusters.Utility): it only marks the field.
using System;
using UnityEngine;

namespace VoxelBusters.Utility
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumMaskFieldAttribute : PropertyAttribute
    {
        public EnumMaskFieldAttribute(Type enumType) { }
    }
}

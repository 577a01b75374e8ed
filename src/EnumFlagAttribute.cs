/*
 * Declares two PropertyAttribute subclasses that hold no data and only mark serialized fields for
 * Unity property drawers.
 */
using UnityEngine;

/// <summary>
/// 枚举类型的标记。在Object的Inspector界面中做直接的选择支持。
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
	public EnumFlagAttribute() : base() { }
}
/// <summary>
/// 获取枚举数值的值的支持。
/// </summary>
public class EnumFlagMaskFieldAttribute : PropertyAttribute
{
	public EnumFlagMaskFieldAttribute() : base() { }
}

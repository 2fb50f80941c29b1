using UnityEngine;

/// <summary>
/// 챳 퀝쟗 첔쟞
/// </summary>
public class Stage
{
}

/*
 * Attribute placed on configuration fields that records the target platform, the inspector
 * component group, the display label, the native parameter key, an optional tooltip and whether
 * the field is the switch that controls its component.
 */
namespace FenvaDex.Union
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorGameParamsAttribute : Attribute
    {
        public readonly LGEditorPlatformType PlatformType;

        public readonly LGEditorComponentType ComponentType;

        public readonly string InspectorPropertyLabel;

        /// <summary>
        /// Defaults to an empty string, as used by SecretKey, which has no native key.
        /// </summary>
        public readonly string TargetPlatformParameterKey;

        public readonly string Tip;
        
        public readonly bool IsControllerSwitch; //switch默认应该在权限的第一个选项，也就是组件名的下一个

        public InspectorGameParamsAttribute(LGEditorPlatformType platformType, LGEditorComponentType componentType, 
            string inspectorPropertyLabel, string targetPlatformParameterKey = "", bool isControllerSwitch = false, string tip = null)
        {
            PlatformType = platformType;
            ComponentType = componentType;
            InspectorPropertyLabel = inspectorPropertyLabel;
            TargetPlatformParameterKey = targetPlatformParameterKey;
            IsControllerSwitch = isControllerSwitch;
            Tip = tip;
        }
    }
}

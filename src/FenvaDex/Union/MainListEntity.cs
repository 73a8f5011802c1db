/*
 * Serializable data tree for the nested feature menu: MainListEntity holds first-level entries,
 * each first-level entry holds second-level entries, those hold third-level entries, and
 * third-level entries may hold fourth-level ones. Every level except the root shares BaseListData.
 * Third-level entries also carry the input mode and item type used when they are shown.
 */
using System;
using System.Collections.Generic;

namespace FenvaDex.Union
{
    // 主界面列表总体
    [Serializable]
    public class MainListEntity
    {
        // 一级功能列表
        public List<PrimaryLevelFunctionsEntity> PrimaryLevelFunctionsEntities;
    }

    [Serializable]
    // 一级功能列表
    public class PrimaryLevelFunctionsEntity : BaseListData
    {
        /**
         * 目前一级功能也包含子列表，不存在只展示一级列表，均存在二级列表
         */
        // 二级功能列表
        public List<SecondLevelFunctionsEntity> SecondLevelFunctionsEntities;
    }

    [Serializable]
    public class SecondLevelFunctionsEntity : BaseListData
    {
        // 默认展开三级列表
        public bool IsExtend;

        // 三级功能列表
        public List<ThirdLevelFunctionsEntity> ThirdLevelFunctionsEntities;
    }

    [Serializable]
    public class ThirdLevelFunctionsEntity : BaseListData
    {
        // 四级功能列表
        public List<FourLevelFunctionsEntity> FourLevelFunctionsEntities;

        // 默认输入模式（ 0-默认使用方法中的 - 正常 ，1-使用四级功能- 多功能，2-输入框 ）
        public int InputMode = 0;

        public ItemTypeEnum GetItemType()
        {
            // Only ItemType 1 gives Text; any other value, such as 2 or 0, gives Input.
            return ItemType == 1 ? ItemTypeEnum.Text : ItemTypeEnum.Input;
        }
        
        public bool HasFourFunctions()
        {
            // A null list and an empty list both count as having no sub-entries, so the click
            // handler runs the feature directly.
            return FourLevelFunctionsEntities != null && FourLevelFunctionsEntities.Count > 0;
        }

        public int ItemType = 1;
    }

    [Serializable]
    public class FourLevelFunctionsEntity : BaseListData
    {
    }
}

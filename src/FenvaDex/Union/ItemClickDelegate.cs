/*
 * Routes clicks on menu entries. A third-level entry that has fourth-level children is handed to
 * the static toDetailOnClickListener, which is expected to open the sub-list. Any other
 * third-level entry, and any fourth-level entry, is a leaf. For a leaf, FunctionDispatcher
 * receives the parent second-level NameId together with the clicked entry's NameId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaDex.Union
{
    public static class ItemClickDelegate
    {
        // 跳转子列表回调
        public static Action<SecondLevelFunctionsEntity, ThirdLevelFunctionsEntity, List<FourLevelFunctionsEntity>>
            toDetailOnClickListener;

        /**
         * 当点击item回调给父列表
         */
        public static void OnItemClick(SecondLevelFunctionsEntity secondLevelFunctionsEntity, BaseListData baseList)
        {
            // 1.没有获取到main层级，直接返回
            if (baseList == null)
            {
                Debug.LogError("ItemClickDelegate OnItemClick baseList is null...");
                return;
            }

            // This is an exact type comparison, so subclasses and any other BaseListData types
            // fall through and are ignored.
            if (baseList.GetType() == typeof(ThirdLevelFunctionsEntity))
            {
                // 2.判断UI层级关系,如果是三级菜单，就需要判读当前有没有是否4级。如果有4级，就需要跳转至子列表，如果没有4级，执行回调	
                var thirdLevelFunctionsEntity = (ThirdLevelFunctionsEntity) baseList;
                if (thirdLevelFunctionsEntity.HasFourFunctions())
                {
                    // If no listener is registered, the click does nothing.
                    toDetailOnClickListener?.Invoke(secondLevelFunctionsEntity, thirdLevelFunctionsEntity, thirdLevelFunctionsEntity.FourLevelFunctionsEntities);
                }
                else
                {
                    // Without a second-level parent, the leaf click is dropped silently.
                    if (secondLevelFunctionsEntity != null)
                    {
                        FunctionDispatcher.HandleItemClick(secondLevelFunctionsEntity.NameId, thirdLevelFunctionsEntity.NameId);
                    }
                }
            }
            else if (baseList.GetType() == typeof(FourLevelFunctionsEntity))
            {
                // 3.说明返回的是第四级
                if (secondLevelFunctionsEntity != null)
                {
                    FunctionDispatcher.HandleItemClick(secondLevelFunctionsEntity.NameId, baseList.NameId);
                }
            }
        }
    }
}

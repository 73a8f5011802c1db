/*
 * Reflection record for a member, holding its MemberInfo, whether it is a field, and its Type.
 */
using System;
using System.Reflection;

namespace AnyThinkAds.ThirdParty.LitJson
{
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}

/*
 * Holds an IsOverride flag and an UpdateAction that computes a VT from two BinaryRelationItem<KT,
 * VT> values.
 */
using System;

namespace WelraTec.Data
{
    public class BinaryCollectionSetting<KT, VT>
    {

        public bool IsOverride { get; set; }
        public Func<BinaryRelationItem<KT, VT>, BinaryRelationItem<KT, VT>, VT> UpdateAction { get; set; }
    }
}

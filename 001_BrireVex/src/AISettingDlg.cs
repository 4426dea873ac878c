/*
 * Declares a callback type that receives an AISettingDlg, and a split/merge enum numbered from 1.
 */
using System.Windows;
using System.Runtime.Serialization.Json;
using System.Windows.Interop;

namespace BrireVex
{
    public delegate void PPWindowResultDelegate(AISettingDlg window);
    public enum SplitMergeType 
    {
        Split = 1,
        Merge = 2
    }
}

/*
 * Declares two enumerations; a ConvertModel value is passed as the conversion's nConvertModel.
 */
namespace PPConvert
{
    enum ApAction { Visable = 0, UnLockFile = 1, ReLoad = 2 };
    enum ConvertModel { OldToNew = 0, NewToNew = 1 }
}

using System;
using telrara.Objects;

namespace telrara.Model
{
    /// <summary>
    /// Курсор ПК "ОПМ"
    /// </summary>
    public interface ICursor
    {
        /// <summary>
        /// Объект указываемый курсором
        /// </summary>
        IObject Object { get; set; }
    }
}

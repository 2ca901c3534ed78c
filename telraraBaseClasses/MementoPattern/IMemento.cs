using telrara.Model;
using telrara.Objects;
using telrara.Info;
using telrara.Buses;

namespace MementoPattern
{
	/// <summary>
	/// Данный класс предназначен для хранения состояния объекта бизнес-данных в определённый момент времени
	/// </summary>
	public interface IMemento
	{
		/// <summary>
		/// Объект состояния
		/// </summary>
		object State { get; set; }
	}
}

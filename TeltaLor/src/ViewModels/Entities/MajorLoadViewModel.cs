/*
 * An immutable view model that pairs a name with a value, both set once in the constructor.
 */
namespace TeltaLor.ViewModels.Entities
{
    public class MajorLoadViewModel : EntityViewModelBase
    {
        public MajorLoadViewModel(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}

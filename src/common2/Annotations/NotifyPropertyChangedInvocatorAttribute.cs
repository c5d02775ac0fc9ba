using System;

namespace common2.Annotations {
// Marks the method that raises PropertyChanged with the caller's name.
[AttributeUsage(AttributeTargets.Method)]
public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute {
}
}

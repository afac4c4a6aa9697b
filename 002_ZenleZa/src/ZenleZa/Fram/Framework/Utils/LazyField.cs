using System;

namespace ZenleZa.Fram.Framework.Utils
{

    /// <summary>
    /// The getter reads the cached value and the constructor fills it. A value counts as present
    /// only when the getter returns non-null.
    /// </summary>
    public class LazyField<T> where T : class
    {
        private Func<T> getter;
        private Action constructor;

        public LazyField(Func<T> getter, Action constructor)
        {
            this.getter = getter;
            this.constructor = constructor;
        }

        public LazyField(T element)
        {
            if(element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            getter = () => element;
            // This is never reached, because the element is non-null and HasValue is therefore
            // always true.
            constructor = () => throw new NotImplementedException();
        }

        public void EnsureValue()
        {
            if (!HasValue)
            {
                // The constructor must leave the getter returning non-null, or
                // InvalidOperationException is thrown.
                constructor();
                if (!HasValue)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// The getter runs on every read. Any caching belongs to the getter.
        /// </summary>
        public T Value => getter();

        public T EnsuredValue
        {
            get
            {
                EnsureValue();
                return Value;
            }
        }

        public bool HasValue => Value != null;


        /// <summary>
        /// Zwraca nowe LazyField, dla którego zostanie docelowo zastosowana transformacja
        /// przekazana w argumencie.
        /// <para>
        /// UWAGA: to jest leniweeee!! Argument transform nie zostanie zastosowany
        /// aż do momentu pierwszego odwołania do <see cref="Value"/>.
        /// </para>
        /// <para>
        /// Zwracana wartość jest niezależna (w sensie cyklu życia) od wartości bieżącego <see cref="LazyField"/>.
        /// </para>
        /// </summary>
        /// <typeparam name="TOther"></typeparam>
        /// <param name="transform"></param>
        /// <returns></returns>
        public LazyField<TOther> Apply<TOther>(Func<T, TOther> transform) where TOther : class
        {
            // Building the derived field ensures the source field. The transform runs again on
            // every Value read, so it should be cheap.
            return LazyField.Create(
                getter: () => HasValue ? transform(Value) : null,
                constructor: EnsureValue);
        }
    }

    public static class LazyField
    {
        public static LazyField<T> Create<T>(Func<T> getter, Action constructor) where T : class
        {
            return new LazyField<T>(getter, constructor);
        }

        public static LazyField<T> FromValue<T>(T element) where T : class
        {
            return new LazyField<T>(element);
        }
    }

    public class OptionalLazyField<T> : LazyField<T> where T : class
    {
        private Action reset;
        public OptionalLazyField(Func<T> getter, Action constructor, Action reset) : base(getter, constructor)
        {
            this.reset = reset;
        }

        public OptionalLazyField(T element) : base(element)
        {
            reset = () => throw new NotImplementedException();
        }

        public void Reset()
        {
            // Reset on an empty field is a no-op.
            if (!HasValue)
            {
                return;
            }

            // After reset the getter must return null, or InvalidOperationException is thrown.
            reset();
            if (HasValue)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Zwraca nowe OptionalLazyField, dla którego zostanie docelowo zastosowana transformacja
        /// przekazana w argumencie.
        /// <para>
        /// UWAGA: to jest leniweeee!! Argument transform nie zostanie zastosowany
        /// aż do momentu pierwszego odwołania do <see cref="LazyField{T}.Value"/>.
        /// </para>
        /// <para>
        /// Zwracana wartość jest niezależna (w sensie cyklu życia) od wartości bieżącego <see cref="OptionalLazyField"/>.
        /// </para>
        /// </summary>
        /// <typeparam name="TOther"></typeparam>
        /// <param name="transform"></param>
        /// <param name="reset">Jaka akcja ma zostać wykonana, żeby usunąć cache (gdy trzeba zacząć od nowa).</param>
        /// <returns></returns>
        public OptionalLazyField<TOther> Apply<TOther>(Func<T, TOther> transform, Action reset) where TOther : class
        {
            // The reset given here clears only the derived field's own cache and leaves this field
            // untouched.
            return OptionalLazyField.Create(() => HasValue ? transform(Value) : null, EnsureValue, reset);
        }

        /// <summary>
        /// Zwraca nowe OptionalLazyField, dla którego zostanie docelowo zastosowana transformacja
        /// przekazana w argumencie; jego wyczyszczenie czyści bieżące pole.
        /// </summary>
        /// <typeparam name="TOther"></typeparam>
        /// <param name="transform"></param>
        /// <returns></returns>
        public new OptionalLazyField<TOther> Apply<TOther>(Func<T, TOther> transform) where TOther : class
        {
            // Resetting the derived field resets this field, so a reset cascades back to the
            // source.
            return OptionalLazyField.Create(() => HasValue ? transform(Value) : null, EnsureValue, Reset);
        }
    }

    public static class OptionalLazyField
    {
        public static OptionalLazyField<T> Create<T>(Func<T> getter, Action constructor, Action reset)
            where T : class
        {
            return new OptionalLazyField<T>(getter, constructor, reset);
        }

        public static OptionalLazyField<T> FromValue<T>(T element)
            where T : class
        {
            return new OptionalLazyField<T>(element);
        }

        public static OptionalLazyField<T> FromOptional<T>(LazyField<T> optional, Action reset)
             where T : class
        {
            // Reading and ensuring go through the wrapped field. Only the reset action is new.
            return new OptionalLazyField<T>(getter: () => optional.Value, constructor: optional.EnsureValue, reset);
        }
    }
}

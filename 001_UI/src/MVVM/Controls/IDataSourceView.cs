/*
 * Two generic contracts. A view binds to a DataSource<T>, selects items by index, exposes the
 * Active item and has hooks that run before and after the selection changes. Each record is
 * initialized with a value, an index and an optional sprite, and carries a settable Action<int>
 * OnSelection.
 */
using System;
using UnityEngine;

namespace MVVM.Controls
{
    public interface IDataSourceView<T>
    {
        void Bind(DataSource<T> source);

        void AfterBinding();

        DataSource<T> Source { get; }

        void Select(int index);

        T Active { get; }

        void AfterSelectionChanged(T active);

        void BeforeSelectionChanged();
    }

    public interface ISelectableRecord<T>
    {
        T Value { get; }

        int Index { get; }

        Action<int> OnSelection { get; set; }

        void Init(T value, int index, Sprite image = null);

        void Destroy();

        void Select();

        void AfterSelection();

        void UnSelect();

        void Refresh();
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Shared.Scripts.UI
{
    /// <summary>
    /// Builds a list of UI items by cloning a hidden template under the template's parent, one
    /// clone per data element. Create hides the template and returns a manager. Each SetData call
    /// destroys the previous clones and rebuilds the list, giving every clone its position as Index
    /// and its data element.
    /// </summary>
    public class UIListManager<T,U> where T : MonoBehaviour, IShowable, ISetData<U>, IIndexable
    {
        private readonly T _template;
        private readonly List<T> _items;

        public UIListManager( T template )
        {
            _template = template;
            _items = new List<T>();
        }

        public static UIListManager<T,U> Create( T template )
        {
            ModestTree.Assert.IsNotNull( template, "Template reference cannot be null!" );

            // Make sure template is disabled
            template.Hide();

            return new UIListManager<T, U>( template );
        }

        public void ClearItems()
        {
            // Destroys only the clones; the template is never added to this list.
            foreach( var item in _items )
                GameObject.Destroy( item.gameObject );

            _items.Clear();
        }

        // Clones template game object by data and populates new game object items
        public void SetData( IEnumerable<U> data )
        {
            ClearItems();

            Transform parent = _template.transform.parent;
            int siblingIndex = _template.transform.GetSiblingIndex();

            foreach( var d in data )
            {
                int index = _items.Count;

                // Clone template 
                T newItem = GameObject.Instantiate<T>( _template, parent );

                // Give index
                newItem.Index = index;

                // Set data
                newItem.SetData( d );

                // A clone starts with the template's active state, so Show is needed only when it
                // is inactive.
                if( !newItem.gameObject.activeSelf )
                    newItem.Show();

                // Keeps clones in data order just before the template. With the template at
                // sibling 2 and three items, the clones land at 2, 3 and 4 and the template moves
                // to 5.
                newItem.transform.SetSiblingIndex( siblingIndex + index );

                _items.Add( newItem );
            }
        }
    }
}

/*
 * Keeps data access layers in a list keyed by integer handle, and hands out a handle per requested
 * type, reusing an existing XML layer instead of creating another.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DataAccessLayer
{
    public class DALConnectionManager : SortedList<int, IProjectDAL>
    {
        public DALConnectionManager()
        {
            Capacity = 3;
            _NextHandle = 0;
        }

        public int Open(DALTypes Type)
        {
            int Handle = 0;
            // This scan assumes the keys run from 0 to Count-1; a gap makes this[Handle] throw.
            for (Handle = 0; Handle < Count; Handle++)
            {
                if (
                    (Type == DALTypes.XML) &&
                    (this[Handle] is XML_DataAccessLayer)
                   )
                    break;
            }

            // With no match, the new layer takes key Count, so an empty list yields handle 0 and
            // later XML requests get 0 again.
            if (Handle == Count)
            {
                switch (Type)
                {
                    case DALTypes.XML:
                        Add(Handle, new XML_DataAccessLayer());
                        break;
                }
            }

            _NextHandle = Handle + 1;
            return Handle;
        }

        public IProjectDAL this[int Handle]
        {
            get { return base[Handle]; }
            set { base[Handle] = value; }
        }

        private int _NextHandle;
    }
}

#region Using directives

using System;
using System.Diagnostics;
using BusinessObjects;
using System.Text;
using Microsoft.Win32;

#endregion

namespace BusinessObjects
{
	/// <summary>
	/// Class to hold the project info from the controller.
	/// </summary>
	public struct DeviceProjectInfo
	{
		// Binary size of the controller data, changes based on schema
		private static int _binaryRecordLength;

        // NoProjectGUID is static so it doesn't require memory.
        public readonly static Guid NoProjectGUID = new Guid("{00000000-0000-0000-0000-000000000000}");
        public readonly static Guid NanoCreatedProjectGUID = new Guid("{10000000-0000-0000-0000-000000000000}");
        /// <summary>
        /// Schema for the Binary format.
        /// </summary>
        public byte BinarySchema;
		/// <summary>
		/// Downloaded project GUID.
		/// </summary>
		public Guid GUID;
		/// <summary>
		/// Downloaded project name.
		/// </summary>
		public string Name;
		/// <summary>
		/// Downloaded project revision.
		/// </summary>
		public byte MajorVersion;

        /// <summary>
        /// Two bytes on the wire, so the range is 0 to 65535.
        /// </summary>
        public int MinorVersion;
		// Can be from 0 to maximum value for this controller.
		public byte FlowchartCount;

        /// <summary>
        /// Returns true if the project GUID is the special empty GUID that
        /// indicates there is no project on the controller.
        /// </summary>
        public bool IsNullProject
        {
            get { return GUID == NoProjectGUID; }
        }

        public bool IsNanoCreatedProject
        {
            get { return GUID == NanoCreatedProjectGUID; }
        }

        /// <summary>
        /// Decode controller info from controller buffer into instance.
        /// only fields a using in nanoLadderPro.
        /// The buffer is assumed to be exactly long enough to hold just the fields:
        /// byte 0:      binary schema
        /// bytes 1-16:  guid
        /// bytes 17-28: name
        /// bytes 29-30: minor version
        /// byte 31:     major version
        /// The caller must ensure buffer is at least 30 bytes long.
        /// </summary>
        /// <param name="buf">DeviceProjectInfo buffer.</param>
        /// <param name="offset">Start offset in buffer, advanced to the next
        /// unread position in the buffer when the method is completed.</param>
		public bool FromByteBuf(Byte[] buf, ref int offset)
		{
			// Only the offset can be checked here. The full length is asserted once the schema
			// gives the record length.
			Debug.Assert(buf.Length >= offset, "buf.Length >= offset");
			
			// Save intitial offset for debug purposes.
			int startOffset = offset;

            // Byte 0: The Binary schema will determine the length and format of the remainder of the buffer.
            // This code allows us to make changes to the Controller structure while supporting a range of old controllers.
		    BinarySchema = buf[offset++];

		    //If the Binary Schema is not valid, return false and set value to a sentinel state
            if (!Project.IsBinarySchemaValid(BinarySchema))
            {
                // _binaryRecordLength is static, so this skip uses the length from the last valid
                // schema decoded by any instance. It is 0 before any valid decode.
                offset = startOffset + _binaryRecordLength;
                GUID = NoProjectGUID;
                Name = string.Empty;
                MinorVersion = 0;
                MajorVersion = 0;
                FlowchartCount = 0;
                return false;
            }

            switch (BinarySchema)
            {
                case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
                    // Must equal 1 schema + 16 GUID + name + 2 minor + 1 major + 1 flowchart count
                    // bytes, which holds with a 12-byte name. The final assert fails if
                    // ProjectNameSize changes without this.
                    _binaryRecordLength = 33;
                    break;
                case Project.NativeHandleBinarySchema:
                case Project.NativeHandleCmbtrBinarySchema:
                case Project.NativeHandleNoDisplayBinarySchema:
                case Project.NativeHandleIndModelBinarySchema:
                    // 1 + 16 + name + 3 version bytes with no flowchart count. This holds with a
                    // 30-byte name.
                    _binaryRecordLength = 50;
                    break;
            }

            // The -1 allows for the schema byte already consumed.
            Debug.Assert(buf.Length >= (offset + _binaryRecordLength - 1), "buf.Length >= (offset + Record_Length - 1)");
			
			// Next 16 bytes are the 128-bit Guid of the project.
			byte[] guidBytes = new byte[16];
            for (int i = 0; i < guidBytes.Length; i++)
                guidBytes[i] = buf[offset++];
			GUID = new Guid(guidBytes);

			// Next 12/30 bytes are the project name, 12/30 bytes max.
			// ASCII encoded as bytes.
			int nameSize = 0;
            switch (BinarySchema)
            {
                case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
                    nameSize = Project.DefaultController.ProjectNameSize;
                    break;
                case Project.NativeHandleBinarySchema:
                case Project.NativeHandleCmbtrBinarySchema:
                case Project.NativeHandleNoDisplayBinarySchema:
                case Project.NativeHandleIndModelBinarySchema:
                    nameSize = Project.DualCoreController.ProjectNameSize;
                    break;
            }
            byte[] nameBytes = new byte[nameSize];
			for (int i = 0; i < nameBytes.Length; i++) {
				nameBytes[i] = buf[offset++];
				// Control bytes, including zero padding, become spaces so the Trim below drops
				// them. For example, "PUMP" followed by zeros gives "PUMP".
				if (nameBytes[i] < 0x20)	// Change non-printable characters to blanks.
					nameBytes[i] = 0x20;
			}
			ASCIIEncoding encoder = new ASCIIEncoding();
			Name = encoder.GetString(nameBytes).Trim(new char[] { ' ' });

			// Version 2 bytes are the Minor version, 1 byte is major version
			MinorVersion = buf[offset++];
            // Low byte first: 0x05 then 0x01 give 261.
            MinorVersion += buf[offset++] << 8;
            MajorVersion = buf[offset++];

		    switch (BinarySchema)
            {
                case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
                    // Only these two schemas carry a flowchart count byte. All others report 0.
                    FlowchartCount = buf[offset++];
                    break;
                default:
                    FlowchartCount = 0;
                    break;
            }

		    Debug.Assert(offset - startOffset == _binaryRecordLength, "offset - startOffset == Record_Length");
            return true;
		}

		/// <summary>
		/// Mainly for testing purposes, not for controller communication.
		/// We simulate controller responses in AutoTest for te purpose of
		/// unit testing, so we must put the logical values into the 
		/// controller buffers as if they came from thecontroller.
		/// The caller must ensure the buffer is at least as long as
		/// the actual controller data as bounds checking isn't performed.
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="offset"></param>
		public void ToByteBuf(Byte[] buf, ref int offset)
		{
			// Debug test buffer is large enough to hold controller values.
			switch (BinarySchema)
			{
				case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
					_binaryRecordLength = 33;
					break;
				case Project.NativeHandleBinarySchema:
				case Project.NativeHandleCmbtrBinarySchema:
				case Project.NativeHandleNoDisplayBinarySchema:
				case Project.NativeHandleIndModelBinarySchema:
					_binaryRecordLength = 50;
					break;
			}
			// Asserts against the length of this instance's schema, which was just stored in the
			// shared static.
			Debug.Assert(buf.Length >= (offset + _binaryRecordLength), "buf.Length >= (offset + Record_Length)");
			
			// Save intitial offset for debug purposes.
			int startOffset = offset;

			buf[offset++] = BinarySchema;

			// Next 16 bytes are the 128-bit Guid of the project.
			byte[] guidBytes = GUID.ToByteArray();
			foreach (byte b in guidBytes)
				buf[offset++] = b;

			// Next 12/30 bytes are the project name, 12/30 bytes max.
			// ASCII encoded as bytes.
			ASCIIEncoding encoder = new ASCIIEncoding();
			Byte[] nameBytes = encoder.GetBytes(Name);
			int nameSize = 0;
			switch (BinarySchema)
			{
				case 1:
				case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
					nameSize = Project.DefaultController.ProjectNameSize;
					break;
				case Project.NativeHandleBinarySchema:
				case Project.NativeHandleCmbtrBinarySchema:
				case Project.NativeHandleNoDisplayBinarySchema:
				case Project.NativeHandleIndModelBinarySchema:
					nameSize = Project.DualCoreController.ProjectNameSize;
					break;
			}
			// Names longer than nameSize are cut off, and shorter names are padded with zeros, so
			// the field width is fixed.
			for (int i = 0; i < nameSize; i++) {
				if (i < nameBytes.Length)
					buf[offset++] = nameBytes[i];
				else
					buf[offset++] = 0x00;
			}

			// Version 2 bytes are the Minor version, 1 byte is major version
			buf[offset++] = (byte)(MinorVersion & 0xff);
			// Shift before mask: this yields the high byte of MinorVersion.
			buf[offset++] = (byte)(MinorVersion >> 8 & 0xff);
			buf[offset++] = (byte)(MajorVersion & 0xff);

			switch (BinarySchema)
			{
				case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
					buf[offset++] = FlowchartCount;
					break;
			}

			Debug.Assert(offset - startOffset == _binaryRecordLength, "offset - startOffset == Record_Length");
		}

		/// <summary>
		/// Decode controller info from controller buffer into instance.
		/// the fields a using in nanoLadderPro.
		/// The caller must ensure buffer is at least 30 bytes long.
		/// </summary>
		/// <param name="buf">DeviceProjectInfo buffer.</param>
		public bool FromCompileBuf(CompileBuffer compileBuf)
		{
			Debug.Assert(compileBuf.Count >= 1, "buf.Count >= 1");
			int startIndex = compileBuf.ReadIndex;

            // Byte 0: The Binary schema will determine the length and format of the remainder of the buffer.
            // This code allows us to make changes to the Controller structure while supporting a range of old controllers.
            BinarySchema = compileBuf.GetByte();

            //If the Binary Schema is not valid, return false and set value to a sentinel state
            // Read the rest of the section so that further reads occur on the next section
            if (!Project.IsBinarySchemaValid(BinarySchema))
            {
                // Consumes the rest of the record so the next section read starts aligned. It uses
                // the static length from the last valid decode.
                while (compileBuf.ReadIndex < (startIndex + _binaryRecordLength))
                    compileBuf.GetByte();

                GUID = NoProjectGUID;
                Name = string.Empty;
                MinorVersion = 0;
                MajorVersion = 0;
                FlowchartCount = 0;
                return false;
            }

            switch (BinarySchema)
            {
                case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
                    _binaryRecordLength = 33;
                    break;
                case Project.NativeHandleBinarySchema:
                case Project.NativeHandleCmbtrBinarySchema:
                case Project.NativeHandleNoDisplayBinarySchema:
                case Project.NativeHandleIndModelBinarySchema:
                    _binaryRecordLength = 50;
                    break;
            }

            Debug.Assert(compileBuf.Count >= (_binaryRecordLength - 1), "buf.Count >= Record_Length - 1");

			// Next 16 bytes are the 128-bit Guid of the project.
			byte[] guidBytes = new byte[16];
			for (int i = 0; i < guidBytes.Length; i++)
                guidBytes[i] = compileBuf.GetByte();
			GUID = new Guid(guidBytes);

			// Next 12/30 bytes are the project name, 12/30 bytes max.
			// ASCII encoded as bytes.
			int nameSize = 0;
			switch (BinarySchema)
			{
				case 1:
				case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
					nameSize = Project.DefaultController.ProjectNameSize;
					break;
				case Project.NativeHandleBinarySchema:
				case Project.NativeHandleCmbtrBinarySchema:
				case Project.NativeHandleNoDisplayBinarySchema:
				case Project.NativeHandleIndModelBinarySchema:
					nameSize = Project.DualCoreController.ProjectNameSize;
					break;
			}
			byte[] nameBytes = new byte[nameSize];
			for (int i = 0; i < nameBytes.Length; i++) {
                nameBytes[i] = compileBuf.GetByte();
				if (nameBytes[i] < 0x20)	// Change non-printable characters to blanks.
					nameBytes[i] = 0x20;
			}
			ASCIIEncoding encoder = new ASCIIEncoding();
			// As in FromByteBuf, control bytes become blanks and are trimmed, so Name drops any
			// padding.
			Name = encoder.GetString(nameBytes).Trim(new char[] { ' ' });

            // Version 2 bytes are the Minor version, 1 byte is major version
            MinorVersion = compileBuf.GetByte() + (compileBuf.GetByte() << 8);
            MajorVersion = compileBuf.GetByte();

		    switch (BinarySchema)
            {
                case Project.DefaultBinarySchema:
                case Project.EnhancedInterfaceBinarySchema:
                    FlowchartCount = compileBuf.GetByte();
                    break;
                default:
                    FlowchartCount = 0;
                    break;
            }

            Debug.Assert(compileBuf.ReadIndex - startIndex == _binaryRecordLength, "compileBuf.ReadIndex - startIndex == Record_Length");
            return true;
		}
	}
}

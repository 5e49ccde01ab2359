using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

namespace Mono.Xml {
	/// <summary>
	/// A small non-validating XML parser: reads elements, attributes, text, entity and character
	/// references, comments and processing instructions, and reports them to a content handler.
	/// </summary>
	internal class SmallXmlParser {
		public interface IContentHandler {
			void OnStartParsing(SmallXmlParser parser);
			void OnEndParsing(SmallXmlParser parser);
			void OnStartElement(string name, IAttrList attrs);
			void OnEndElement(string name);
			void OnProcessingInstruction(string name, string text);
			void OnChars(string text);
			void OnIgnorableWhitespace(string text);
		}

		public interface IAttrList {
			string[] Names { get; }
			string[] Values { get; }
		}

		class AttrList : IAttrList {
			public string[] Names { get; set; }
			public string[] Values { get; set; }
		}

		string text;
		int pos;
		IContentHandler handler;
		Stack<string> openElements;

		public SmallXmlParser() {
		}

		public void Parse(TextReader input, IContentHandler handler) {
			text = input.ReadToEnd();
			pos = 0;
			this.handler = handler;
			openElements = new Stack<string>();
			handler.OnStartParsing(this);
			while (pos < text.Length) {
				int start = pos;
				if (text[pos] != '<') {
					ReadText();
				} else if (Skip("<!--")) {
					// Comments are skipped; the XML declaration and other processing instructions
					// are all reported.
					int end = text.IndexOf("-->", pos, StringComparison.Ordinal);
					if (end < 0) {
						throw Error("Unexpected end of input in a comment", text.Length);
					}
					pos = end + 3;
				} else if (Skip("<?")) {
					string name = ReadName();
					int end = text.IndexOf("?>", pos, StringComparison.Ordinal);
					if (end < 0) {
						throw Error("Unexpected end of input in a processing instruction", text.Length);
					}
					string body = text.Substring(pos, end - pos).Trim();
					pos = end + 2;
					handler.OnProcessingInstruction(name, body);
				} else if (Skip("</")) {
					string name = ReadName();
					SkipSpace();
					Expect('>');
					if (openElements.Count == 0 || openElements.Peek() != name) {
						throw Error("Unexpected end tag </" + name + ">", start);
					}
					openElements.Pop();
					handler.OnEndElement(name);
				} else {
					pos++;
					ReadStartTag();
				}
			}
			if (openElements.Count > 0) {
				throw Error("Unexpected end of input, <" + openElements.Peek() + "> is not closed", pos);
			}
			handler.OnEndParsing(this);
		}

		/// <summary>
		/// Reads the name and attributes after "&lt;"; an empty element "&lt;a/&gt;" is reported as a
		/// start and an end.
		/// </summary>
		void ReadStartTag() {
			string name = ReadName();
			List<string> names = new List<string>();
			List<string> values = new List<string>();
			while (true) {
				SkipSpace();
				bool empty = Skip("/>");
				if (empty || Skip(">")) {
					handler.OnStartElement(name, new AttrList { Names = names.ToArray(), Values = values.ToArray() });
					if (empty) {
						handler.OnEndElement(name);
					} else {
						openElements.Push(name);
					}
					return;
				}
				names.Add(ReadName());
				SkipSpace();
				Expect('=');
				SkipSpace();
				char quote = Peek();
				if (quote != '"' && quote != '\'') {
					throw Error("Attribute value must be quoted", pos);
				}
				pos++;
				values.Add(ReadUntil(quote));
				pos++;
			}
		}

		/// <summary>
		/// Reads the text up to the next tag as one piece; text that is only whitespace is reported
		/// as ignorable.
		/// </summary>
		void ReadText() {
			string s = ReadUntil('<');
			if (s.Trim(' ', '\t', '\r', '\n').Length == 0) {
				handler.OnIgnorableWhitespace(s);
			} else {
				handler.OnChars(s);
			}
		}

		/// <summary>
		/// Reads up to (not including) the stop character, decoding references. Text ends at '&lt;'
		/// or at the end of input; an attribute value must end at its quote.
		/// </summary>
		string ReadUntil(char stop) {
			StringBuilder sb = new StringBuilder();
			while (pos < text.Length && text[pos] != stop) {
				char c = text[pos];
				if (c == '<') {
					throw Error("'<' is not allowed in an attribute value", pos);
				} else if (c == '&') {
					sb.Append(ReadReference());
				} else {
					sb.Append(c);
					pos++;
				}
			}
			if (pos >= text.Length && stop != '<') {
				throw Error("Unexpected end of input, missing " + stop, pos);
			}
			return sb.ToString();
		}

		string ReadReference() {
			int start = pos;
			int end = text.IndexOf(';', pos);
			if (end < 0) {
				throw Error("Unterminated entity reference", start);
			}
			string name = text.Substring(pos + 1, end - pos - 1);
			pos = end + 1;
			switch (name) {
			case "lt": return "<";
			case "gt": return ">";
			case "amp": return "&";
			case "quot": return "\"";
			case "apos": return "'";
			}
			int code;
			bool ok;
			if (name.StartsWith("#x", StringComparison.Ordinal)) {
				ok = int.TryParse(name.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code);
			} else if (name.StartsWith("#", StringComparison.Ordinal)) {
				ok = int.TryParse(name.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out code);
			} else {
				throw Error("Unknown entity &" + name + ";", start);
			}
			if (!ok || code <= 0 || code > 0x10FFFF || (code >= 0xD800 && code <= 0xDFFF)) {
				throw Error("Invalid character reference &" + name + ";", start);
			}
			return char.ConvertFromUtf32(code);
		}

		string ReadName() {
			int start = pos;
			Peek();
			while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || "_:-.".IndexOf(text[pos]) >= 0)) {
				pos++;
			}
			if (pos == start || char.IsDigit(text[start]) || text[start] == '-' || text[start] == '.') {
				throw Error("Name expected", start);
			}
			return text.Substring(start, pos - start);
		}

		void SkipSpace() {
			while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t' || text[pos] == '\r' || text[pos] == '\n')) {
				pos++;
			}
		}

		bool Skip(string s) {
			if (string.CompareOrdinal(text, pos, s, 0, s.Length) != 0) {
				return false;
			}
			pos += s.Length;
			return true;
		}

		char Peek() {
			if (pos >= text.Length) {
				throw Error("Unexpected end of input", pos);
			}
			return text[pos];
		}

		void Expect(char c) {
			if (Peek() != c) {
				throw Error("'" + c + "' expected", pos);
			}
			pos++;
		}

		/// <summary>
		/// Makes the exception for a problem found at index at: lines and columns count from 1.
		/// </summary>
		SmallXmlParserException Error(string msg, int at) {
			int line = 1;
			int lineStart = 0;
			for (int i = 0; i < at && i < text.Length; i++) {
				if (text[i] == '\n') {
					line++;
					lineStart = i + 1;
				}
			}
			return new SmallXmlParserException(msg, line, at - lineStart + 1);
		}
	}
}

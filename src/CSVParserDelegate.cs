// One CSVParser parse method, chosen by CSVType in CSVParser.parserDictionary.
public delegate void CSVParserDelegate(string inputString);

// Stands in for the Facebook SDK's HttpMethod: the verb of a Graph API request.
public enum HttpMethod { GET }
